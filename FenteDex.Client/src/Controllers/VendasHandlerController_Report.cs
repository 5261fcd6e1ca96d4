/*
 * Builds and prints the cash-register or shift closing ticket as one ESC/POS byte buffer for an 80
 * mm printer. It loads the register totals, picks the operators to report, and then appends in
 * order a header, opening and closing info, company-wide summaries, per-operator sections and a
 * footer. Each step appends to the same growing byte array, so the order of the calls is the order
 * of the paper output. Money values are masked with asterisks when totals are hidden, either
 * because the caller asked for that or because the company uses blind closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Http;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Imprime o fechamento o Caixa.
        /// </summary>
        /// <param name="id">Token do caixa a ser impresso.</param>
        /// <param name="showtotais">Mostra os totais.</param>
        /// <param name="operadorid">Agrupa os valores por operador.</param>
        [HttpPost]
        public bool PrintTicketFechamentoCaixa(string id, bool showtotais, string operadorid, bool fecharmovimento)
        {
            // Fills token from the request. Without it nothing is printed and an exception is
            // thrown instead of returning false.
            if (this.Request.TryRetrieveToken(out token))
            {
                var cmd = new EpsonCommands();
                // Starts from an empty byte array. Every later step goes through AddBytes, which
                // returns the array to be kept, so each result is assigned back to bytes.
                var bytes = Encoding.ASCII.GetBytes(string.Empty);
                var operadores = new List<(Guid? id, string nome)>();
                // A null result is the only path that returns false. Once it is past this check,
                // the method either prints and returns true or throws.
                var totais = GetTotaisCaixa(id, operadorid);

                if (totais == null)
                    return false;

                // A parseable operadorid narrows the operator sections to that one operator.
                // Anything else, including null or an empty string, prints every operator found in
                // the totals.
                if (Guid.TryParse(operadorid, out var operadorId))
                {
                    // The grouping key is the id together with the name. A single id that appears
                    // with two names gives two entries and two sections. Rows with a null
                    // OperadorId form one group together.
                    operadores = totais.Totais.GroupBy(x => new { x.OperadorId, x.OperadorNome }).Where(x => x.Key.OperadorId == operadorId).Select(x => (x.Key.OperadorId, x.Key.OperadorNome)).ToList();
                }
                else
                {
                    operadores = totais.Totais.GroupBy(x => new { x.OperadorId, x.OperadorNome }).Select(x => (x.Key.OperadorId, x.Key.OperadorNome)).ToList();
                }

                var header = "FECHAMENTO DE " + (fecharmovimento ? "MOVIMENTO" : "CAIXA") + "\n";

                var empresa = GetEmpresaInfo(totais.EmpresaId);

                // A caller can switch totals off but can never force them on. When the company
                // uses blind closing, showtotais becomes false even if the caller passed true.
                if (showtotais)
                    showtotais = !empresa.FechamentoCaixaCego;

                //Inicializa impressora
                bytes = bytes.AddBytes(cmd.Initialize());
                //Modo de impressão
                bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9));

                //Cabeçalho sem logo
                bytes = bytes.AddBytes(HeaderWithoutLogo(cmd, empresa, header, string.Empty));

                // The info block prints bold labels followed by plain values. Each label is
                // wrapped in BoldOn and BoldOff, so the values that follow print in normal weight.
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("PDV:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {totais.PDVCodigo} ");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("CAIXA:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {totais.Id} ");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("TURNO:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {totais.Turno}\n");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("ABERTURA:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {totais.DataAbertura:dd/MM/yyyy HH:mm:ss} ");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("FECHAMENTO:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes($" {totais.DataFechamento:dd/MM/yyyy HH:mm:ss}\n");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("SALDO INICIAL:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());

                // When totals are hidden, a fixed asterisk mask replaces the opening balance, so
                // the amount never reaches the printer.
                if (showtotais)
                    bytes = bytes.AddBytes($" {totais.SaldoAbertura:#,##0.00} ");
                else
                    bytes = bytes.AddBytes($"  *.***,**");

                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("SALDO FECHAMENTO:");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());

                // The closing balance is entries minus exits and leaves out the opening balance.
                // For example, entries of 1,500.00 and exits of 200.00 print 1,300.00. The format
                // gives group separators and two decimals.
                if (showtotais)
                    bytes = bytes.AddBytes($" {totais.TotalEntradas - totais.TotalSaidas:#,##0.00}\n");
                else
                    bytes = bytes.AddBytes($"  *.***,**\n");

                // Dashed rules are 64 characters long, which is the row width that every column
                // layout below adds up to.
                bytes = bytes.AddBytes(new string('-', 64));
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                // Closing a movement skips the company-wide entry, exit and fuel-reading
                // summaries. The per-operator sections further down still print in both modes.
                if (fecharmovimento == false)
                {
                    //Imprime Totais de Entrada
                    var entradas = totais.Totais.Where(x => x.Acao == "E").GroupBy(x => x.Descricao).Select(x => new { Descricao = x.Key, Valor = x.Sum(y => y.Valor), Informado = x.Sum(y => y.ValorInformado) });

                    if (entradas.Any())
                    {
                        // Section titles print as a centered reverse-video band padded to 64
                        // characters. The alignment is set back to left afterwards, so the columns
                        // that follow are not centered.
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                        bytes = bytes.AddBytes("ENTRADAS".PadBoth(64));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                        // The column layout follows the blind-closing flag on the totals, not the
                        // company flag used for showtotais. Blind layout uses 28+12+12+12 columns
                        // and the normal layout uses 40+24, both 64 in all.
                        if (totais.FechamentoCaixaCego)
                        {
                            bytes = bytes.AddBytes($"{"Documento",-28}{"Vl Calc.",12}{"Vl Inf.",12}{"Dif.",12}\n");
                        }
                        else
                        {
                            bytes = bytes.AddBytes($"{"Documento",-40}{"Vl Apurado",24}\n");
                        }


                        bytes = bytes.AddBytes(new string('-', 64));
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                        foreach (var item in entradas)
                        {
                            if (totais.FechamentoCaixaCego)
                            {
                                // The difference is informed minus calculated. For example, a
                                // calculated 100.00 against an informed 95.50 gives -4.50, so a
                                // negative value means less was reported than the system computed.
                                var dif = item.Informado - item.Valor;

                                // Only the calculated value and the difference are masked. The
                                // informed value always prints, because it is the figure the
                                // operator typed in.
                                bytes = bytes.AddBytes($"{item.Descricao,-28}" + (showtotais ? $"{item.Valor,12:#,##0.00}" : Const_MaskValueHide) + $"{item.Informado,12:#,##0.00}" + (showtotais ? $"{dif,12:#,##0.00}" : Const_MaskValueHide) + "\n");
                            }
                            else
                            {
                                bytes = bytes.AddBytes($"{item.Descricao,-40}" + $"{item.Valor,24:#,##0.00}\n");
                            }
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());

                        // The totals row repeats the per-line rule on the sums. For example, lines
                        // of 80.00/75.00 and 20.00/20.00 give 100.00 calculated, 95.00 informed
                        // and -5.00 difference.
                        var valorconsiderado = entradas.Sum(x => x.Valor);
                        var valorinformado = entradas.Sum(x => x.Informado);
                        var totaldif = valorinformado - valorconsiderado;

                        if (totais.FechamentoCaixaCego)
                        {
                            bytes = bytes.AddBytes($"{"TOTAL DE ENTRADAS",-28}" + (showtotais ? $"{valorconsiderado,12:#,##0.00}" : Const_MaskValueHide) + $"{valorinformado,12:#,##0.00}" + (showtotais ? $"{totaldif,12:#,##0.00}" : Const_MaskValueHide) + "\n");
                        }
                        else
                        {
                            bytes = bytes.AddBytes($"{"TOTAL DE ENTRADAS",-40}" + $"{valorconsiderado,24:#,##0.00}\n");
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                    }

                    //Imprime Totais de Saida
                    var saidas = totais.Totais.Where(x => x.Acao == "S").GroupBy(x => x.Descricao).Select(x => new { Descricao = x.Key, Valor = x.Sum(y => y.Valor) });

                    if (saidas.Any())
                    {
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                        bytes = bytes.AddBytes("SAIDAS".PadBoth(64));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                        foreach (var item in saidas)
                        {
                            // Exit lines use a 54+10 layout. The ten-character mask fills the
                            // value column exactly when totals are hidden.
                            if (showtotais)
                            {
                                bytes = bytes.AddBytes($"{item.Descricao,-54}" + $"{item.Valor,10:#,##0.00}\n");
                            }
                            else
                            {
                                bytes = bytes.AddBytes($"{item.Descricao,-54}" + $"  *.***,**\n");
                            }
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());

                        // The label is written first without a newline, so the amount or the mask
                        // that follows, together with its newline, finishes the same row.
                        bytes = bytes.AddBytes($"{"TOTAL DE SAIDAS",-54}");

                        if (showtotais)
                        {
                            bytes = bytes.AddBytes($"{saidas.Sum(x => x.Valor),10:#,##0.00}\n");
                        }
                        else
                        {
                            bytes = bytes.AddBytes($"  *.***,**\n");
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    }



                    // This rule prints even when there were no entries or exits, so the fuel block
                    // always starts on a clean line.
                    bytes = bytes.AddBytes(new string('-', 64));
                    bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                    // Fuel readings print only when the list is not null. An empty list still
                    // prints the band, the headers and a zero total.
                    if (totais.LeiturasCombustiveis != null)
                    {
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                        bytes = bytes.AddBytes("LEITURAS DE COMBUSTIVEIS".PadBoth(64));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));
                        bytes = bytes.AddBytes($"{"Bico",-4}" + $"{"Abertura",15}" + $"{"Fechamento",15}" + $"{"Volume",15}" + $"{"Total",15}\n");
                        bytes = bytes.AddBytes(new string('-', 64));
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                        // Nozzles are listed by number. The Total column is the sold volume times
                        // the unit price, so 120.00 liters at 5.50 prints 660.00.
                        foreach (var item in totais.LeiturasCombustiveis.OrderBy(x => x.BicoNumero))
                        {
                            bytes = bytes.AddBytes($"{item.BicoNumero,-4}" + $"{item.Abertura,15:#,##0.00}" + $"{item.Fechamento,15:#,##0.00}" + $"{item.VolumeVendido,15:#,##0.00}" + $"{item.VolumeVendido * item.VPL,15:#,##0.00}\n");
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());

                        // The totals row takes its volume from the closing reading minus the
                        // opening reading on each nozzle, not from VolumeVendido. For example,
                        // 1,000.00 to 1,120.00 adds 120.00, and that difference times VPL goes
                        // into the value sum.
                        var combvolume = totais.LeiturasCombustiveis.Sum(x => x.Fechamento - x.Abertura);
                        var combtotais = totais.LeiturasCombustiveis.Sum(x => (x.Fechamento - x.Abertura) * x.VPL);

                        bytes = bytes.AddBytes($"{"TOTAL LEITURAS",-35}" + $"{combvolume,15:#,##0.00}" + $"{combtotais,15:#,##0.00}\n");
                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    }
                }

                // Each operator gets a section opened by a row of asterisks and the operator's
                // name. Unlike the summary, the entry and exit rows here come out one per record,
                // not grouped by description.
                foreach (var operador in operadores)
                {
                    bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                    bytes = bytes.AddBytes(new string('*', 64));
                    bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("OPERADOR:");
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes($" {operador.nome}\n");
                    bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(new string('-', 64));
                    bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                    // The comparison is between nullable ids, so when the operator group has a
                    // null id, this picks up every row whose OperadorId is null.
                    var totaisEntrada = totais.Totais.Where(x => x.Acao == "E" && x.OperadorId == operador.id);

                    if (totaisEntrada.Any())
                    {
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                        bytes = bytes.AddBytes("ENTRADAS".PadBoth(64));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                        if (totais.FechamentoCaixaCego)
                        {
                            bytes = bytes.AddBytes($"{"Documento",-28}{"Vl Calc.",12}{"Vl Inf.",12}{"Dif.",12}\n");
                        }
                        else
                        {
                            // In non-blind mode the per-operator header says Vl Calc. where the
                            // summary header says Vl Apurado. Both label the same Valor column.
                            bytes = bytes.AddBytes($"{"Documento",-40}{"Vl Calc.",24}\n");
                        }

                        bytes = bytes.AddBytes(new string('-', 64));
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                        foreach (var item in totaisEntrada)
                        {
                            if (totais.FechamentoCaixaCego)
                            {
                                var dif = item.ValorInformado - item.Valor;

                                // This mask is written inline as a twelve-character string to
                                // match the width-12 columns of the blind layout.
                                bytes = bytes.AddBytes($"{item.Descricao,-28}" + (showtotais ? $"{item.Valor,12:#,##0.00}" : "    *.***,**") + $"{item.ValorInformado,12:#,##0.00}" + (showtotais ? $"{dif,12:#,##0.00}" : "    *.***,**") + "\n");
                            }
                            else
                            {
                                bytes = bytes.AddBytes($"{item.Descricao,-40}" + $"{item.Valor,24:#,##0.00}\n");
                            }
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());

                        // These sums cover only the current operator's entry rows, so the operator
                        // totals add up to the summary totals only when the summary shows every
                        // operator.
                        var valorconsiderado = totaisEntrada.Sum(x => x.Valor);
                        var valorinformado = totaisEntrada.Sum(x => x.ValorInformado);
                        var totaldif = valorinformado - valorconsiderado;

                        if (totais.FechamentoCaixaCego)
                        {
                            bytes = bytes.AddBytes($"{"TOTAL DE ENTRADAS",-28}" + (showtotais ? $"{valorconsiderado,12:#,##0.00}" : "    *.***,**") + $"{valorinformado,12:#,##0.00}" + (showtotais ? $"{totaldif,12:#,##0.00}" : "    *.***,**") + "\n");
                        }
                        else
                        {
                            bytes = bytes.AddBytes($"{"TOTAL DE ENTRADAS",-40}" + $"{valorconsiderado,24:#,##0.00}\n");
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                    }

                    // Exits are filtered by the same nullable operator id as entries and use the
                    // same 54+10 layout and mask as the company-wide exit section.
                    var totaisSaida = totais.Totais.Where(x => x.Acao == "S" && x.OperadorId == operador.id);

                    if (totaisSaida.Any())
                    {
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                        bytes = bytes.AddBytes("SAIDAS".PadBoth(64));
                        bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                        bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));

                        foreach (var item in totaisSaida)
                        {
                            if (showtotais)
                            {
                                bytes = bytes.AddBytes($"{item.Descricao,-54}" + $"{item.Valor,10:#,##0.00}\n");
                            }
                            else
                            {

                                bytes = bytes.AddBytes($"{item.Descricao,-54}" + $"  *.***,**\n");
                            }
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());

                        bytes = bytes.AddBytes($"{"TOTAL DE SAIDAS",-54}");

                        if (showtotais)
                        {
                            bytes = bytes.AddBytes($"{totaisSaida.Sum(x => x.Valor),10:#,##0.00}\n");
                        }
                        else
                        {
                            bytes = bytes.AddBytes($"  *.***,**\n");
                        }

                        bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                    }

                    // The product detail is taken from the whole ProdutosData and is not filtered
                    // by the current operator. The same lines appear under every operator section.
                    if (totais.ProdutosData != null)
                    {
                        // Fuels and other products go in separate bands. Each band appears only if
                        // at least one line of its kind exists.
                        if (totais.ProdutosData.Any(x => x.Combustivel))
                        {
                            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                            bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                            bytes = bytes.AddBytes("SAIDAS (DETALHAMENTO - COMBUSTIVEL)".PadBoth(64));
                            bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));
                            bytes = bytes.AddBytes($"{"Descrição",-28}{"Qtde.",12}{"Vpl.",12}{"Valor",12}\n");
                            bytes = bytes.AddBytes(new string('-', 64));
                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                            // Fuel lines are merged by description and their quantities summed.
                            // The unit price is the average over the lines with a positive price:
                            // 5.00, 5.20 and 0 give 10.20 / 2 = 5.10. Math.Max keeps the divisor
                            // at least 1, so an all-zero group yields 0 instead of a division by
                            // zero.
                            var combustiveis = totais.ProdutosData.Where(a => a.Combustivel).OrderBy(a => a.Descricao).GroupBy(a => a.Descricao).Select(a => new { Descricao = a.Key, Qtde = a.Sum(b => b.QuantidadeVenda), ValorUnit = a.Sum(b => b.PrecoVenda) / Math.Max(1, a.Count(b => b.PrecoVenda > 0)) });

                            foreach (var combustivel in combustiveis)
                            {
                                // Descriptions are cut to 28 characters so they stay in their
                                // column. Only the unit price is masked, so quantity and line
                                // value still print when totals are hidden.
                                bytes = bytes.AddBytes($"{(combustivel.Descricao).SubstringLenght(28),-28}" + $"{combustivel.Qtde,12:#,##0.00}" + (showtotais ? $"{combustivel.ValorUnit,12:#,##0.00}" : "    *.***,**") + $"{(combustivel.Qtde * combustivel.ValorUnit),12:#,##0.00}\n");
                            }

                            // The line feed after the loop leaves a blank line before the products
                            // band or the next operator.
                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        }

                        if (totais.ProdutosData.Any(x => !x.Combustivel))
                        {
                            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                            bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOn());
                            bytes = bytes.AddBytes("SAIDAS (DETALHAMENTO - PRODUTOS)".PadBoth(64));
                            bytes = bytes.AddBytes(cmd.CharacterCommands.ReverseWBOff());
                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.LEFT));
                            bytes = bytes.AddBytes($"{"Descrição",-28}{"Qtde.",12}{"Vl.Unit.",12}{"Valor",12}\n");
                            bytes = bytes.AddBytes(new string('-', 64));
                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

                            // Non-fuel products use the same grouping and average-price rule as
                            // fuels, with the band and header labeled for products.
                            var produtos = totais.ProdutosData.Where(a => !a.Combustivel).OrderBy(a => a.Descricao).GroupBy(a => a.Descricao).Select(a => new { Descricao = a.Key, Qtde = a.Sum(b => b.QuantidadeVenda), ValorUnit = a.Sum(b => b.PrecoVenda) / Math.Max(1, a.Count(b => b.PrecoVenda > 0)) });

                            foreach (var produto in produtos)
                            {
                                // Line value is the summed quantity times the averaged unit price.
                                // For example, 3 units at an average of 4.00 print 12.00.
                                bytes = bytes.AddBytes($"{(produto.Descricao).SubstringLenght(28),-28}" + $"{produto.Qtde,12:#,##0.00}" + (showtotais ? $"{produto.ValorUnit,12:#,##0.00}" : "    *.***,**") + $"{(produto.Qtde * produto.ValorUnit),12:#,##0.00}\n");
                            }

                            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                        }
                    }
                }

                // The footer closes with a rule and a centered bold line. The partial cut comes
                // after those lines are fed, then more feed lines follow.
                bytes = bytes.AddBytes(new string('-', 64));
                bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.CENTER));
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes("www.pdvsoft.example\n");
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                bytes = bytes.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
                bytes = bytes.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                // Initialize runs again at the end to reset the print mode and alignment set
                // earlier, so the next job does not inherit them.
                bytes = bytes.AddBytes(cmd.Initialize());

                // Nothing is sent to the printer until this single write, so a failure while
                // building the buffer prints nothing at all.
                printer80mm.Write(bytes);

            }
            else
            {
                throw new Exception("Não foi possível obter o token de autênticação");
            }

            // Reached only after a successful write, so true means the whole ticket was handed to
            // the printer.
            return true;
        }
    }
}
