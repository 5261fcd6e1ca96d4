/*
 * Builds the raw byte streams for several printed slips: a cash movement voucher, a fuel
 * consumption line, a customer promissory note, kitchen tickets, and the company header used at
 * the top of the first two. Each method starts from an empty byte array and grows it by
 * reassigning the result of AddBytes. The appended pieces mix printer commands from the ICommands
 * instance with plain text, and the finished buffer is returned without being sent anywhere.
 * GetLancamentoCaixa uses HeaderWithoutLogo directly, while GetValeCliente uses Header, which
 * places a logo in page mode when one exists and otherwise falls back to HeaderWithoutLogo. The
 * cash voucher and the promissory note open and close with Initialize, so the printer state they
 * change is reset around them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Lays out a cash movement voucher in order: header, cash date and shift, the entry
        /// description and amount, optional origin, destination and notes blocks, then an operator
        /// area and a partial cut. Fields printed unconditionally are interpolated as they are, so
        /// a null description or operator name prints as blank text rather than being skipped.
        /// </summary>
        private byte[] GetLancamentoCaixa(ICommands cmd, EmpresaInfo empresaInfo, CaixaVendaLancamento lancamentoinfo)
        {
            // Starts from an empty array so every later step can append; AddBytes returns the
            // extended buffer, which is why res is reassigned each time.
            byte[] res = Encoding.ASCII.GetBytes(string.Empty);
            // Resetting the printer first clears any mode left from an earlier job before the
            // print mode and header are applied.
            res = res.AddBytes(cmd.Initialize());
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(9));
            res = res.AddBytes(HeaderWithoutLogo(cmd, empresaInfo, "MOVIMENTO DE CAIXA"));
            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            res = res.AddBytes(cmd.CharacterCommands.SelectFont(48));
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Caixa Dia:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {lancamentoinfo.CaixaData:dd/MM/yyyy}:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Turno:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            // The shift number is padded to two digits, so shift 3 prints as 03.
            res = res.AddBytes($" {lancamentoinfo.CaixaTurno:00}:\n");
            res = res.AddBytes(cmd.PrintCommands.LineFeed());
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes($"{lancamentoinfo.Descricao}:\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            // The amount uses the current culture's separators: 1234.5 prints as 1,234.50 under an
            // English culture and 1.234,50 under pt-BR.
            res = res.AddBytes($" Valor R$: {lancamentoinfo.Valor:#,##0.00}\n");
            res = res.AddBytes(cmd.PrintCommands.LineFeed());

            // Origin and destination appear only when their description has text; null and empty
            // both skip the block, and only the destination block adds a blank line after itself.
            if (!string.IsNullOrEmpty(lancamentoinfo.ContaOrigemDescricao))
            {
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes($"Origem:\n");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($" {lancamentoinfo.ContaOrigemDescricao}\n");
            }
            if (!string.IsNullOrEmpty(lancamentoinfo.ContaDestinoDescricao))
            {
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes($"Destino:\n");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($" {lancamentoinfo.ContaDestinoDescricao}\n");
                res = res.AddBytes(cmd.PrintCommands.LineFeed());
            }
            // Unlike the two blocks above, notes are tested only for null, so an empty string
            // still prints the heading followed by an empty value.
            if (lancamentoinfo.Observacao != null)
            {
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes($"Observações:\n");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($" {lancamentoinfo.Observacao}");
                res = res.AddBytes(cmd.PrintCommands.LineFeed());
            }
            // Two fed lines separate the body from the 40-character dashed line under which the
            // operator's name is printed.
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes(new string('-', 40));
            res = res.AddBytes(cmd.PrintCommands.LineFeed());
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("OPERADOR:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {lancamentoinfo.OperadorNome}\n");
            res = res.AddBytes(cmd.PrintCommands.LineFeed());
            res = res.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));

            // The closing reset returns the printer to defaults so the bold, alignment and print
            // mode chosen here do not carry into the next output.
            res = res.AddBytes(cmd.Initialize());

            return res;
        }

        /// <summary>
        /// Returns one bold-labelled kilometres-per-litre line, or an empty buffer when no average
        /// can be computed, so the result can be appended without a check.
        /// </summary>
        private byte[] GetMediaConsumo(ICommands cmd, ICollection<DVProduto> produtos, int? kmanterior, int? kmatual)
        {
            byte[] res = Encoding.ASCII.GetBytes(string.Empty);

            // A missing odometer reading leaves no distance.
            var dif = kmanterior.HasValue && kmatual.HasValue ? kmatual.Value - kmanterior.Value : 0;
            // Only items flagged as fuel count toward the quantity; other products are ignored,
            // and an empty collection gives zero.
            var qtd = produtos.Where(x => x.Combustivel).Sum(x => x.Quantidade);

            // A reading that went backwards or stayed the same gives a dif of zero or less and
            // prints nothing, and the quantity test keeps the division from running on zero.
            if (dif > 0 && qtd > 0)
            {
                // The cast makes the division decimal. For readings 10000 and 10450 with fuel
                // items of 25.5 and 14.5, dif is 450, qtd is 40 and media is 11.25.
                decimal media = (decimal)dif / qtd;
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes("Média (KM/L).....:");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                // Math.Round on a decimal rounds half to even by default, so 11.125 prints as
                // 11.12 and 11.135 as 11.14.
                res = res.AddBytes($"{Math.Round(media, 2)}\n");
            }

            return res;
        }

        /// <summary>
        /// Prints a promissory note for a customer credit voucher. The record is fetched by id with
        /// the fixed code "VAL", and everything printed, including the company in the header and in
        /// the declaration, comes from that single result.
        /// </summary>
        private byte[] GetValeCliente(ICommands cmd, string id)
        {
            var info = GetMovimentoCCInfo(id, "VAL");

            byte[] res = Encoding.ASCII.GetBytes(string.Empty);
            res = res.AddBytes(cmd.Initialize());
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(9));
            res = res.AddBytes(Header(cmd, info.EmpresaInfo, ""));

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(169));
            res = res.AddBytes("NOTA PROMISSORIA");
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(9));
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Vencimento..:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            // The due date is always the moment of printing, not a value from the record.
            res = res.AddBytes($" {DateTime.Now:dd/MM/yyyy}\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Conta.......:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {info.ContaCodigo}\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Valor R$....:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {info.Valor:#,##0.00}\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Atendente...:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            // AtendenteNome, Historico and, further down, ClienteNome are upper-cased directly, so
            // each must be non-null or the method throws.
            res = res.AddBytes($" {info.AtendenteNome.ToUpper()}\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("Historico...:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {info.Historico.ToUpper()}\n");

            // The vehicle line appears when at least one of car, plate or odometer is present, and
            // each missing piece prints as NÃO INFORMADO; a plate alone gives "NÃO INFORMADO /
            // ABC1234 / NÃO INFORMADO".
            if (!string.IsNullOrEmpty(info.Carro) || !string.IsNullOrEmpty(info.Placa) || info.KM.HasValue)
            {
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes("Carro/Placa/KM...:");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($" {(!string.IsNullOrEmpty(info.Carro) ? info.Carro : "NÃO INFORMADO")} / {(!string.IsNullOrEmpty(info.Placa) ? info.Placa : "NÃO INFORMADO")} / {(info.KM.HasValue ? info.KM.ToString() : "NÃO INFORMADO")}\n");
            }

            // The driver line is printed only when a driver name is present.
            if (!string.IsNullOrEmpty(info.Motorista))
            {
                string motorista = info.Motorista;
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes("Motorista........:");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($" {(!string.IsNullOrEmpty(motorista) ? motorista : "NÃO INFORMADO")}\n");
            }

            res = res.AddBytes(cmd.PrintCommands.LineFeed());

            // The declaration embeds the company name, its code formatted as a CNPJ, the amount in
            // figures and, in brackets, the same amount in words with special characters removed.
            string texto = $"Declaro que recebi da empresa {info.EmpresaInfo.Nome}, inscrita no CNPJ {info.EmpresaInfo.Codigo.ToCNPJ()}, " +
                          $"a quantia de R$ {info.Valor:#,##0.00} " +
                          $"({info.Valor.ToValueInWords().RemoveSpecialChars()}) em moeda corrente desse país, referente a EMPRESTIMO denominado VALE CLIENTE, e me comprometo a quitar este documento no vencimento acima estipulado. E para que este sirva como documento, firmo o mesmo.\n";
            // The paragraph switches to normal print mode and left alignment; the earlier
            // PrintMode(9) setting is restored after the signature block.
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(PrintModeType.NORMAL));
            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
            res = res.AddBytes(texto);
            res = res.AddBytes(cmd.PrintCommands.LineFeed());

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes($"Praça de pagamento: {info.EmpresaInfo.Endereco.Cidade.Nome} - {info.EmpresaInfo.Endereco.Cidade.Estado.Sigla}.\n");
            // The place and date line uses the company's city and state, and the MMMM pattern
            // writes the full month name in the current culture.
            res = res.AddBytes($"{info.EmpresaInfo.Endereco.Cidade.Nome}-{info.EmpresaInfo.Endereco.Cidade.Estado.Sigla}, {DateTime.Now:dd MMMM yyyy}\n");
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));

            // A 36-character dashed line forms the signature area, followed by the customer's name
            // and code formatted as CNPJ or CPF, together with the account code.
            res = res.AddBytes(new string('-', 36) + "\n");
            res = res.AddBytes($"{info.ClienteNome.ToUpper()}\n");
            res = res.AddBytes($"{info.ClienteCodigo.ToCNPJorCPF()} (C/C CLI: {info.ContaCodigo})\n");
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(9));
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(1));

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes(cmd.CharacterCommands.PrintMode(9));
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            res = res.AddBytes($"{new string('-', 64)}\n");
            res = res.AddBytes("www.sistemas.example\n");
            // The note ends with a partial cut, two feed lines and a printer reset, the same
            // closing sequence as the cash voucher.
            res = res.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
            res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
            res = res.AddBytes(cmd.Initialize());

            return res;
        }

        /// <summary>
        /// Builds the company header. With a logo it enters page mode, places the image and then
        /// the company text in configured page areas, prints that page and returns to standard mode
        /// before the centred title and timestamp; with no logo the whole job goes to
        /// HeaderWithoutLogo.
        /// </summary>
        private byte[] Header(ICommands cmd, EmpresaInfo emit, string titulo = "")
        {
            if (emit.Logo != null)
            {
                Image imagem = null;
                byte[] res = Encoding.ASCII.GetBytes(string.Empty);

                if (emit.Logo != null)
                {
                    imagem = emit.Logo.ToImageFromBase64();
                }

                // Page mode is entered before ConfigurePage, and the content placed here is
                // emitted by PrintDataPM further down.
                res = res.AddBytes(cmd.PostionCommands.SetPageMode());
                res = res.AddBytes(cmd.PostionCommands.ConfigurePage(0, 0, 0, 0, 1, 1, 180, 1));
                res = res.AddBytes(cmd.LineSpacing.SetLineSpace(46));
                // If the base64 conversion yields null, the page is still built in page mode, just
                // without the picture.
                if (imagem != null)
                {
                    res = res.AddBytes(cmd.ImageCommands.BufferImage2(imagem, true));
                }
                // The page is configured again with different values before the company text is
                // written.
                res = res.AddBytes(cmd.PostionCommands.ConfigurePage(210, 0, 0, 0, 144, 1, 180, 1));
                res = res.AddBytes(cmd.LineSpacing.DefaultSpace());
                res = res.AddBytes(cmd.PrintCommands.LineFeed());
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes($"{emit.Nome.ToUpper()}\n");
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                res = res.AddBytes("CNPJ:");
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                // This branch uses null-conditional access on the code and every address part, so
                // missing pieces print as empty text instead of throwing; the company name must
                // still be non-null.
                res = res.AddBytes($" {emit.Codigo?.ToCNPJorCPF()}\n");
                res = res.AddBytes($"{emit.Endereco?.Logradouro?.ToUpper()}, {emit.Endereco?.Numero?.ToUpper()} {emit.Endereco?.Complemento?.ToUpper()} - {emit.Endereco?.Bairro?.ToUpper()}\n");
                res = res.AddBytes($"CEP: {emit.Endereco?.Cep?.ToCEP()} {emit.Endereco?.Cidade?.Nome?.ToUpper()}-{emit.Endereco?.Cidade?.Estado?.Sigla?.ToUpper()}\n");

                if (emit.Telefone != null)
                {
                    res = res.AddBytes($"FONE: {emit.Telefone}");
                }

                // PrintDataPM outputs the page built so far, and SetStandardMode then leaves page
                // mode for the remaining lines.
                res = res.AddBytes(cmd.PrintCommands.PrintDataPM());

                res = res.AddBytes(cmd.PostionCommands.SetStandardMode());

                res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());

                if (!string.IsNullOrEmpty(titulo))
                {
                    res = res.AddBytes($"{titulo.ToUpper()}\n");
                }

                res = res.AddBytes($"IMPRESSO EM {DateTime.Now:dd/MM/yyyy HH:mm}\n");

                res = res.AddBytes(cmd.CharacterCommands.BoldOff());

                res = res.AddBytes(new string('-', 64));
                res = res.AddBytes(cmd.PrintCommands.LineFeed());

                return res;
            }

            // Without a logo the title is passed through and the subtitle keeps its empty default.
            return HeaderWithoutLogo(cmd, emit, titulo);
        }

        /// <summary>
        /// Prints the company block in standard mode with centred text: the name in bold, the CNPJ
        /// or CPF, the address over two lines, CEP with city and state, and the phone when present.
        /// A 64-dash rule, the optional title, the print timestamp, the optional subtitle and a
        /// closing rule follow.
        /// </summary>
        private byte[] HeaderWithoutLogo(ICommands cmd, EmpresaInfo emit, string titulo = "", string subtitulo = "")
        {
            byte[] res = Encoding.ASCII.GetBytes(string.Empty);

            res = res.AddBytes(cmd.PostionCommands.SetStandardMode());
            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes(cmd.LineSpacing.DefaultSpace());
            res = res.AddBytes(cmd.PrintCommands.LineFeed());
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes($"{emit.Nome.ToUpper()}\n");
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            res = res.AddBytes("CNPJ:");
            res = res.AddBytes(cmd.CharacterCommands.BoldOff());
            res = res.AddBytes($" {emit.Codigo.ToCNPJorCPF()}\n");
            // Here the address is dereferenced directly, so Endereco, Cidade, Estado and every
            // field upper-cased except Complemento must be non-null; a null Complemento prints as
            // nothing.
            res = res.AddBytes($"{emit.Endereco.Logradouro.ToUpper()}, {emit.Endereco.Numero.ToUpper()} {(emit.Endereco.Complemento ?? "").ToUpper()}\n{emit.Endereco.Bairro.ToUpper()}\n");
            res = res.AddBytes($"CEP: {emit.Endereco.Cep.ToCEP()} {emit.Endereco.Cidade.Nome.ToUpper()}-{emit.Endereco.Cidade.Estado.Sigla.ToUpper()}\n");

            // The phone text has no trailing newline; the LineFeed that follows ends the line.
            if (emit.Telefone != null)
            {
                res = res.AddBytes($"FONE: {emit.Telefone}");
            }

            res = res.AddBytes(cmd.PrintCommands.LineFeed());
            res = res.AddBytes(cmd.PostionCommands.SetStandardMode());

            res = res.AddBytes(new string('-', 64));
            res = res.AddBytes(cmd.PrintCommands.LineFeed());

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            res = res.AddBytes(cmd.CharacterCommands.BoldOn());

            if (!string.IsNullOrEmpty(titulo))
            {
                res = res.AddBytes($"{titulo.ToUpper()}\n");
            }

            res = res.AddBytes($"IMPRESSO EM {DateTime.Now:dd/MM/yyyy HH:mm}\n");

            res = res.AddBytes(cmd.CharacterCommands.BoldOff());

            // The subtitle is printed in regular weight between the bold toggles, directly below
            // the timestamp.
            if (!string.IsNullOrEmpty(subtitulo))
            {
                res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                res = res.AddBytes($"{subtitulo.ToUpper()}\n");
                res = res.AddBytes(cmd.CharacterCommands.BoldOn());
            }

            res = res.AddBytes(new string('-', 64));
            res = res.AddBytes(cmd.PrintCommands.LineFeed());

            return res;
        }

        /// <summary>
        /// Prints one kitchen ticket per whole unit of each product. Each carries the optional
        /// logo, a title, the print time, the order code in a different print mode, the product
        /// description, a long feed, the seller name and a partial cut. No Initialize is sent, so
        /// the modes set here remain after the buffer.
        /// </summary>
        private byte[] ItemsCozinha(ICommands cmd, CozinhaInfo info)
        {
            byte[] res = Encoding.ASCII.GetBytes(string.Empty);

            Image imagem = null;

            if (info.EmpresaLogo != null)
            {
                imagem = info.EmpresaLogo.ToImageFromBase64();
            }

            res = res.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Center));
            foreach (var produto in info.Produtos)
            {
                // The quantity is truncated to an int, so 2.7 units give two tickets and anything
                // below 1 gives none.
                for (int i = 0; i < (int)produto.Quantidade; i++)
                {
                    res = res.AddBytes(cmd.LineSpacing.SetLineSpace(46));
                    if (imagem != null)
                    {
                        res = res.AddBytes(cmd.ImageCommands.BufferImage2(imagem, true));
                    }
                    res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                    res = res.AddBytes("TICKET COZINHA\n");
                    // The time is read inside the loop, so tickets in one buffer can show
                    // different minutes if building crosses a minute boundary.
                    res = res.AddBytes($"IMPRESSO EM {DateTime.Now:dd/MM/yyyy HH:mm}\n");
                    res = res.AddBytes(cmd.PrintCommands.LineFeed());
                    res = res.AddBytes("CÓDIGO\n");
                    res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                    res = res.AddBytes(cmd.CharacterCommands.PrintMode(32));
                    res = res.AddBytes(cmd.CharacterCommands.PrintMode(48));
                    res = res.AddBytes(cmd.CharacterCommands.BoldOn());
                    // The order code and, further down, the seller name are upper-cased directly
                    // and must be non-null.
                    res = res.AddBytes($"*** {info.Codigo.ToUpper()} ***\n");
                    res = res.AddBytes(cmd.CharacterCommands.BoldOff());
                    res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(2));
                    res = res.AddBytes($"{produto.ProdutoDescricao}\n");
                    // Twelve fed lines separate the description from the seller line on each
                    // ticket.
                    res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(12));
                    res = res.AddBytes(cmd.CharacterCommands.PrintMode(1));
                    res = res.AddBytes($"*** {info.Vendedor.ToUpper()} ***\n");
                    res = res.AddBytes(cmd.PrintCommands.PrintFeedLines(5));
                    res = res.AddBytes(cmd.PrintCommands.PartialCutAfterFeed(1));
                }
            }

            return res;
        }
    }
}
