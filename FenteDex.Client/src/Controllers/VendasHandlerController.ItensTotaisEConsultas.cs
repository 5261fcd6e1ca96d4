/*
 * Builds ESC/POS byte sequences for the item table and totals block of a sales receipt, and wraps
 * server calls that read or update sales, cash register, current account and payment data. Items
 * and Totals each start from an empty byte array, append command bytes from the ICommands argument
 * and formatted text lines, and return the buffer for the caller to concatenate. The query helpers
 * send the shared token to ClientSettings.CaminhoServidor through RestHelper and mostly
 * deserialize a returned string with Json.NET. PrintPagamentosVenda fetches a sale's payments and
 * routes each one by DocFinId to a print routine, such as PrintCreditoPrePago, which writes to
 * printer80mm.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Results;
using System.Linq;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.Client.Properties;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.Helpers;
using FenteDex.Library.Enumerations;
using Newtonsoft.Json;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Client.Helpers;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;
using System.Windows.Forms;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Returns null when items is null; otherwise callers must pass at least one item, because
        /// Max throws on an empty collection.
        /// </summary>
        private byte[] Items(ICommands cmd, ICollection<DVProduto> items)
        {

            if (items == null) return null;

            var bytes = Encoding.ASCII.GetBytes(string.Empty);

            // Code width is the longest zero-led code, never below 6, and the description takes
            // what is left of 33 characters. With 4-digit codes that gives 6 and 27; with 8-digit
            // codes, 8 and 25. Either way a row spans codeMax+1 + (33-codeMax) + 9 + 10 + 11 = 64
            // columns.
            var codeMaxLength = items.Max(x => x.ProdutoCodigo.LeadZeros().Length);
            codeMaxLength = codeMaxLength > 6 ? codeMaxLength : 6;
            var descMaxLength = 33 - codeMaxLength;

            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
            bytes = bytes.AddBytes(string.Format("{0}{1}{2,-9}{3,10}{4,11}\n", "Codigo".PadRight(codeMaxLength + 1), "Descrição".PadRight(descMaxLength), "Qtde", "Vl Unit", "Vl Total"));
            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());

            //Itens
            foreach (DVProduto item in items)
            {
                // The printed line total starts at the gross total and, when adjustments exist,
                // also absorbs customizations and the implicit adjustments. Explicit ones are
                // shown on a separate line instead.
                var ItTotal = item.TotalBruto;
                decimal valcust = 0;
                if (item.Customizacoes != null)
                {
                    valcust = item.Customizacoes.Sum(x => x.Quantidade * x.ValorUnitario);
                }

                decimal acres = 0;
                decimal desc = 0;

                if (item.NegociacoesAD != null)
                {
                    // Explicit adjustments with TipoId "MNT" are left out of the per-item
                    // adjustment line.
                    acres = item.NegociacoesAD.Where(x => x.Operacao == "A" && !x.Implicito && x.TipoId != "MNT").Sum(x => x.Valor);
                    desc = item.NegociacoesAD.Where(x => x.Operacao == "D" && !x.Implicito && x.TipoId != "MNT").Sum(x => x.Valor);

                    var imAcres = item.NegociacoesAD.Where(x => x.Operacao == "A" && x.Implicito).Sum(x => x.Valor);
                    var imDesc = item.NegociacoesAD.Where(x => x.Operacao == "D" && x.Implicito).Sum(x => x.Valor);

                    ItTotal = item.TotalBruto + valcust + imAcres - imDesc;
                }

                // Cutting to one less than the width and padding back guarantees at least one
                // blank before the quantity column.
                var prodDesc = item.ProdutoDescricao.Left(descMaxLength - 1).PadRight(descMaxLength).ToUpper();
                var ajustes = string.Empty;

                // Each field width here matches the header: code padded with zeros to codeMaxLength plus
                // a space, description descMaxLength, quantity with unit 9 left-aligned, then unit price
                // 10 and total 11 right-aligned.
                bytes = bytes.AddBytes(item.ProdutoCodigo.LeadZeros().PadLeft(codeMaxLength, '0') + " " + prodDesc.RemoveSpecialChars().PadRight(descMaxLength) + string.Format("{0,-9}", item.Quantidade.ToString().LeadZerosEnd() + item.UnidadeId) + string.Format("{0,10:#,##0.00}", item.ValorUnitario) + string.Format("{0,11:#,##0.00}\n", ItTotal));

                // The discount is negated for display, so a discount of 5 prints as "Desc.:
                // -5.00".
                if (desc > 0)
                {
                    ajustes = string.Format("Desc.: {0:#,##0.00} ", (-1 * desc));
                }

                if (acres > 0)
                {
                    ajustes += string.Format("Acres.: {0:#,##0.00} ", (acres));
                }

                // The net item total is appended only when an explicit discount or surcharge was
                // printed, giving e.g. "Desc.: -5.00 Total Item: 45.00".
                if (acres > 0 || desc > 0)
                {
                    ajustes += string.Format("Total Item: {0:#,##0.00}", item.TotalLiquido);
                }

                // The adjustment line is printed right-aligned and in bold, and bold is switched
                // off again before the next item.
                if (!string.IsNullOrEmpty(ajustes))
                {
                    bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Right));
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes(ajustes + "\n");
                    bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
                }
            }

            // The 64-dash separator matches the 64-column width of the item rows.
            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

            return bytes;
        }

        /// <summary>
        /// Summary lines are 35 characters (a 25-wide label and a 10-wide value) and are
        /// right-aligned on the paper. Produtos and Total must be non-null, since they are read
        /// without checks.
        /// </summary>
        private byte[] Totals(ICommands cmd, DVInformacao vendinfo)
        {
            var bytes = Encoding.ASCII.GetBytes(string.Empty);
            decimal pagos = 0;

            bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());
            bytes = bytes.AddBytes(cmd.PostionCommands.SetStandardMode());
            bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Right));
            bytes = bytes.AddBytes(string.Format("{0,25}{1,10}\n", "Qtde. total de itens", vendinfo.Produtos.Count));
            bytes = bytes.AddBytes(string.Format("{0,25}{1,10:#,##0.00}\n", "Valor total R$", (vendinfo.Total.TotalProdutos)));

            if (vendinfo.Pagamentos != null)
            {
                // pagos is the sum of all payment values and stays 0 when Pagamentos is null.
                pagos = vendinfo.Pagamentos.Sum(x => x.Valor);
                if (pagos > 0)
                {
                    bytes = bytes.AddBytes(string.Format("{0,25}{1,10:#,##0.00}\n", "(-) Valor pago R$", (pagos)));
                }
            }

            decimal acres = 0;
            decimal desc = 0;

            // Adjustments are summed across all products only when Pagamentos is non-null. Unlike
            // Items, entries with TipoId "MNT" are included here.
            if (vendinfo.Pagamentos != null)
            {
                acres = vendinfo.Produtos.Where(x => x.NegociacoesAD != null).SelectMany(x => x.NegociacoesAD.Where(y => y.Operacao == "A" && !y.Implicito)).Sum(x => x.Valor);
                desc = vendinfo.Produtos.Where(x => x.NegociacoesAD != null).SelectMany(x => x.NegociacoesAD.Where(y => y.Operacao == "D" && !y.Implicito)).Sum(x => x.Valor);
            }

            if (acres > 0)
            {
                bytes = bytes.AddBytes(string.Format("{0,25}{1,10:#,##0.00}\n", "Acréscimo R$", acres));
            }

            if (desc > 0)
            {
                bytes = bytes.AddBytes(string.Format("{0,25}{1,10:#,##0.00}\n", "Desconto R$", desc));
            }

            // Amount still due is products total minus payments: a total of 100.00 with 60.00 paid
            // prints 40.00. Any nonzero result is shown, including a negative one when more was
            // paid than the total.
            var areceber = vendinfo.Total.TotalProdutos - pagos;

            if (Math.Abs(areceber) > 0)
            {
                // Bold turned on here stays active through the payment header below and is
                // switched off after that header. When nothing is due, the header prints in normal
                // weight.
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOn());
                bytes = bytes.AddBytes(string.Format("{0,25}{1,10:#,##0.00}\n", "Valor a pagar R$", (areceber)));
            }

            if (vendinfo.Pagamentos != null)
            {
                // Payment rows switch to left alignment with a 32-wide name column and a 32-wide
                // value column, again 64 columns in total.
                bytes = bytes.AddBytes(cmd.CharacterCommands.SetAlignment(Alignment.Left));
                bytes = bytes.AddBytes(string.Format("{0,-32}{1,32}\n", "FORMA PAGAMENTO", "VALOR PAGO R$"));
                bytes = bytes.AddBytes(cmd.CharacterCommands.BoldOff());

                foreach (var pagto in vendinfo.Pagamentos)
                {
                    pagos += pagto.Valor;
                    bytes = bytes.AddBytes(string.Format("{0,-32}{1,32:#,##0.00}\n", pagto.DocumentoFinanceiroNome, pagto.Valor));
                }
            }

            // Change is printed whenever it is nonzero, independent of whether payments were
            // listed.
            if (vendinfo.Total.TotalTroco != 0)
            {
                bytes = bytes.AddBytes(string.Format("{0,-32}{1,32:#,##0.00}\n", "Troco", vendinfo.Total.TotalTroco));
            }

            bytes = bytes.AddBytes(new string('-', 64));
            bytes = bytes.AddBytes(cmd.PrintCommands.LineFeed());

            return bytes;
        }

        /// <summary>
        /// Asks the abastecimentos endpoint getAfericoesRealizadas for the given id, passed as the
        /// named parameter AbastecimentosId, and deserializes the JSON reply into a list.
        /// </summary>
        private List<Abastecimento> GetAbastecimentos(string abastecimentosid)
        {
            var uri = @"/api/abastecimentos/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getAfericoesRealizadas/"
                                                , null, token, false, new KeyValuePair<string, string>("AbastecimentosId", abastecimentosid));

            return JsonConvert.DeserializeObject<List<Abastecimento>>(data);
        }

        /// <summary>
        /// Looks up current account info by code and account type, sent as the named parameters
        /// Codigo and TipoConta.
        /// </summary>
        public BaseModels.Financeiro.Proxy.ContaCorrenteInfo GetContaCorrenteInfo(string codigo, string tipoConta)
        {
            var uri = @"/api/contascorrentes/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getContaCorrenteInfo/"
                                                , null, token, false, new KeyValuePair<string, string>("Codigo", codigo), new KeyValuePair<string, string>("TipoConta", tipoConta));

            return JsonConvert.DeserializeObject<BaseModels.Financeiro.Proxy.ContaCorrenteInfo>(data);
        }

        private BaseModels.DocumentosVendas.Proxy.CozinhaInfo GetCozinhaInfo(string id, bool todos)
        {
            var szall = $"?id={id}&all={todos}";
            var uri = @"/api/documentosvendas/";

            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getcozinhainfo"
            , szall, token, false);


            return JsonConvert.DeserializeObject<BaseModels.DocumentosVendas.Proxy.CozinhaInfo>(data);
        }

        /// <summary>
        /// Fetches a single cash register entry identified by both the register id and the entry
        /// id.
        /// </summary>
        private BaseModels.Financeiro.CaixaVendaLancamento GetLancamentoCaixa(string caixaid, string lancamentoid)
        {
            var uri = @"/api/caixasvendas/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getlancamento/"
                                               , null
                                               , token
                                               , false
                                               , new KeyValuePair<string, string>("CaixaId", caixaid), new KeyValuePair<string, string>("LancamentoId", lancamentoid));

            return JsonConvert.DeserializeObject<BaseModels.Financeiro.CaixaVendaLancamento>(data);
        }

        /// <summary>
        /// docfinid defaults to null and is passed to the server as is when omitted.
        /// </summary>
        private BaseModels.Financeiro.Proxy.MovimentoCCInfo GetMovimentoCCInfo(string id, string docfinid = null)
        {
            var uri = @"/api/contascorrentes/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getmovimentoccinfo/"
                                                , null, token, false, new KeyValuePair<string, string>("Id",id), new KeyValuePair<string, string>("DocFinId",docfinid));

            return JsonConvert.DeserializeObject<BaseModels.Financeiro.Proxy.MovimentoCCInfo>(data);
        }

        /// <summary>
        /// trocoPre is sent as the text "True" or "False" alongside the id and docfinid.
        /// </summary>
        private IEnumerable<BaseModels.Financeiro.Proxy.MovimentoCCInfo> GetMovimentosCCInfo(string id, string docfinid = null, bool trocoPre = false)
        {
            var uri = @"/api/contascorrentes/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getmovimentosccinfo/"
                                                , null, token, false, new KeyValuePair<string, string>("Id", id), new KeyValuePair<string, string>("DocFinId", docfinid), new KeyValuePair<string, string>("TrocoPre", trocoPre.ToString()));

            return JsonConvert.DeserializeObject<IEnumerable<BaseModels.Financeiro.Proxy.MovimentoCCInfo>>(data);
        }

        /// <summary>
        /// pagamentoid defaults to "0", which is forwarded unchanged to getpagamentosinfo.
        /// </summary>
        private List<BaseModels.DocumentosVendas.Proxy.PagamentoInfoImpressao> GetPagamentosInfo(string documentoid, string pagamentoid = "0")
        {
            var uri = @"/api/documentosvendas/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "getpagamentosinfo/"
                                                , null, token, false, new KeyValuePair<string, string>("DocumentoId", documentoid), new KeyValuePair<string, string>("PagamentoId", pagamentoid));

            return JsonConvert.DeserializeObject<List<BaseModels.DocumentosVendas.Proxy.PagamentoInfoImpressao>>(data);
        }

        /// <summary>
        /// Both ids travel in one "Ids" parameter joined by a comma, e.g. "5,3". RestHelper
        /// deserializes the result itself instead of returning a string.
        /// </summary>
        private BaseModels.Financeiro.CaixaVenda GetTotaisCaixa(string id, string operadorid)
        {
            var uri = @"/api/caixasvendas/";
            return RestHelper.DoRequest<BaseModels.Financeiro.CaixaVenda>(ClientSettings.CaminhoServidor, uri, "get/"
                                               , null, token, false
                                               , new KeyValuePair<string, string>("Ids", id + "," + operadorid));
        }

        /// <summary>
        /// Reads the change data of a sale as a DVInformacao from gettrocovenda.
        /// </summary>
        private DVInformacao GetTrocoVenda(string id)
        {
            var uri = @"/api/documentosvendas/";
            var data = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, uri, "gettrocovenda/"
                                                , null, token, false, new KeyValuePair<string, string>("VendaId", id));

            return JsonConvert.DeserializeObject<DVInformacao>(data);
        }

        /// <summary>
        /// Sends a PUT to updateprinteditens with the sale id and returns the boolean the server
        /// answers.
        /// </summary>
        private bool UpdatePrintItens(string id)
        {
            var uri = @"/api/documentosvendas/updateprinteditens";
            return RestHelper.DoRequest<bool>(VerbsEnum.PUT, ClientSettings.CaminhoServidor, uri, id, token);
        }

        /// <summary>
        /// Sends a PUT to updateprintedpagamento with the document and payment ids as named
        /// parameters.
        /// </summary>
        private bool UpdatePrintedPagamento(string documentoid, string pagamentoid)
        {
            var uri = @"/api/documentosvendas/updateprintedpagamento";
            return RestHelper.DoRequest<bool>(VerbsEnum.PUT, ClientSettings.CaminhoServidor, uri, null, token
                                                , null
                                                , new KeyValuePair<string, string>("DocumentoId", documentoid), new KeyValuePair<string, string>("PagamentoId", pagamentoid));
        }

        /// <summary>
        /// Each payment is routed by DocFinId: "CC" and "PRE" receive the copy count, "PDP" is
        /// printed without it, and any other value prints nothing. A null list from the server also
        /// prints nothing.
        /// </summary>
        private void PrintPagamentosVenda(string id, string pagamentoid = "0", int qtdimpressao = 1, bool sistemaOffline = false)
        {
            var pagtos = GetPagamentosInfo(id, pagamentoid);
            if (pagtos != null)
            {
                foreach (var pagto in pagtos)
                {
                    switch (pagto.DocFinId)
                    {
                        case "CC":
                            PrintPromissoria(pagto, qtdimpressao);
                            break;
                        case "PDP":
                            PrintPromissoriaPDP(pagto);
                            break;
                        case "PRE":
                            PrintCreditoPrePago(pagto, qtdimpressao, sistemaOffline);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Always uses Epson commands of its own rather than a caller-supplied ICommands.
        /// </summary>
        private void PrintCreditoPrePago(BaseModels.DocumentosVendas.Proxy.PagamentoInfoImpressao pagtoinfo, int qtdimpressao = 1, bool sistemaOffline = false)
        {
            var cmd = new EpsonCommands();

            var bytes = Encoding.ASCII.GetBytes(string.Empty);

            // A null payment leaves the method before anything is sent to the printer.
            if (pagtoinfo == null)
                return;

            bytes = bytes.AddBytes(cmd.Initialize());
            bytes = bytes.AddBytes(cmd.CharacterCommands.PrintMode(9)); //configura impressora para fonte normal

            // The ticket is built twice into one buffer, first with true and then with false as
            // the third argument, so each copy prints both.
            bytes = bytes.AddBytes(GetCreditoPrePagoTicket(cmd, pagtoinfo, true, sistemaOffline));
            bytes = bytes.AddBytes(GetCreditoPrePagoTicket(cmd, pagtoinfo, false, sistemaOffline));

            // A count of 0 is treated as 1, while a negative count skips the loop and prints
            // nothing. Every pass writes the whole buffer, so 2 copies produce 4 tickets.
            if (qtdimpressao == 0)
                qtdimpressao = 1;

            for (int i = 0; i < qtdimpressao; i++)
                printer80mm.Write(bytes);
        }

    }
}
