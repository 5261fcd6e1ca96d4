/*
 * HTTP actions on the sales controller that turn sale, payment, kitchen, nozzle-calibration and
 * cash-entry data into ESC/POS byte streams and send them to a receipt printer. Each action checks
 * for a token first, reads its ids from the route or from request headers, and fetches the data
 * through lookup methods. It then appends Epson command blocks and text to one byte array and
 * writes the whole array in a single call. Most tickets end with a partial cut, two fed lines and
 * a fresh initialize. Actions returning HttpResponseMessage turn any exception into a 500 with its
 * message, while the bool actions let exceptions escape.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;

using FenteDex.Helpers.EscPos;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Helpers.EscPos.Printers;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        /// <summary>
        /// Sends only drawer-kick pulses, with no text, to both drawer connectors so a drawer on
        /// either one opens.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage OpenCashDrawer()
        {
            try
            {
                // The empty ASCII array is the seed that every AddBytes call extends, starting
                // with a printer reset.
                var epsonCmd = new EpsonCommands();
                byte[] bytes = Encoding.ASCII.GetBytes(string.Empty);
                bytes = bytes.AddBytes(epsonCmd.Initialize());

                //Open cash drawer bank 1
                bytes = bytes.AddBytes(epsonCmd.PrintCommands.OpenCashdrawer(0));

                //Open cash drawer bank 2
                bytes = bytes.AddBytes(epsonCmd.PrintCommands.OpenCashdrawer(1));

                // Both pulses go out in one write, so the drawers open together or not at all.
                this.printer80mm.Write(bytes);

                // A plain OK without a body is returned when there is no request context, for
                // example when the action is called directly rather than through routing.
                return Request == null ? new HttpResponseMessage(HttpStatusCode.OK) : Request.CreateResponse(HttpStatusCode.OK, true);
            }
            catch (Exception ex)
            {
                // With no request context this returns null instead of an error response.
                return Request?.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Prints the payment receipt(s) of a sale, with every input taken from headers rather than
        /// the body.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PrintDocFinVenda()
        {
            try
            {
                var identificador = Request.Headers.TryGetValue<string>("DocumentoId");

                var pagamentoId = Request.Headers.TryGetValue<string>("PagamentoId");

                // A missing QuantidadeImpressao header leaves this null, and the call below then
                // falls back to a single copy.
                var qtdeImpressao = Request.Headers.TryGetValue<int?>("QuantidadeImpressao");

                var sistemaOffline = Request.Headers.TryGetValue<bool>("SistemaOffline");

                // A failed token check throws, and the catch below turns that into a 500 carrying
                // the message.
                if (GetToken())
                {
                    //Impressão do recibo de caixa
                    PrintPagamentosVenda(identificador, pagamentoId, qtdeImpressao ?? 1, sistemaOffline);
                }
                else
                    throw new Exception("Não foi possível obter o token de autênticação");

                return Request.CreateResponse(HttpStatusCode.OK, true);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns true only after the write. A missing token or any failure in building or writing
        /// the receipt surfaces as an exception, never as false.
        /// </summary>
        [HttpPost]
        public bool PrintDepositReceipt(string id)
        {
            // The token goes into the controller's token field before any data is fetched.
            if (Request.TryRetrieveToken(out token))
            {
                var sistemaOffline = Request.Headers.TryGetValue<bool>("SistemaOffline");
                var epsonCommands = new EpsonCommands();
                var bytes = GetDepositReceipt(epsonCommands, id, sistemaOffline);
                this.printer80mm.Write(bytes);
            }
            else
                throw new Exception("Não foi possível obter o token de autênticação");

            return true;
        }

        /// <summary>
        /// Prints the sale's own receipt, unless the company forces electronic documents, and then
        /// always prints its payment receipt.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PrintCheckReceipt(string id)
        {
            try
            {
                if (GetToken())
                {
                    var sistemaOffline = Request.Headers.TryGetValue<bool>("SistemaOffline");

                    var epsoncomands = new EpsonCommands();
                    var bytes = Encoding.ASCII.GetBytes(string.Empty);

                    // Both the sale and its payments are fetched before anything prints, using "0"
                    // as the payment id.
                    var vendaInfo = GetVendaInfo(id);
                    var pagamentoInfo = GetPagamentosInfo(id, "0");

                    string tituloCabecalho;

                    // The transaction type chooses the header title, and any code not listed gets
                    // the generic cash-receipt title.
                    switch (vendaInfo.TransacaoId)
                    {
                        case "SAI-CCC":
                            tituloCabecalho = "RECIBO DE CONSUMO";
                            break;
                        case "SAI-DVY":
                            tituloCabecalho = "RECIBO DE SIMPLES CONFERÊNCIA DA CONTA";
                            break;
                        default:
                            tituloCabecalho = "RECIBO DE CAIXA";
                            break;
                    }

                    // When ForcaEmissaoDFe is set, no item receipt is printed here, and only the
                    // payment receipt below reaches the printer.
                    if (!vendaInfo.EmpresaInfo.ForcaEmissaoDFe)
                    {
                        bytes = bytes.AddBytes(epsoncomands.Initialize());
                        bytes = bytes.AddBytes(epsoncomands.CharacterCommands.PrintMode(9));
                        bytes = bytes.AddBytes(Header(epsoncomands, vendaInfo.EmpresaInfo, tituloCabecalho));
                        bytes = bytes.AddBytes(Items(epsoncomands, vendaInfo.Produtos));
                        bytes = bytes.AddBytes(Totals(epsoncomands, vendaInfo));
                        bytes = bytes.AddBytes(Destinatario(epsoncomands, vendaInfo.Destinatario, vendaInfo.Produtos));
                        bytes = bytes.AddBytes(Footer(epsoncomands, vendaInfo.VendedorNome, vendaInfo.Codigo, vendaInfo.DataHoraMovimento));
                        // The cut, the feed and a second initialize close the ticket and leave the
                        // printer in its default mode for the next job.
                        bytes = bytes.AddBytes(epsoncomands.PrintCommands.PartialCutAfterFeed(1));
                        bytes = bytes.AddBytes(epsoncomands.PrintCommands.PrintFeedLines(2));
                        bytes = bytes.AddBytes(epsoncomands.Initialize());
                        this.printer80mm.Write(bytes);
                    }

                    //Impressão do recibo de caixa
                    PrintPagamentosVenda(id, "0", 1, sistemaOffline);
                }
                else
                    throw new Exception("Não foi possível obter o token de autênticação");

                return Request.CreateResponse(HttpStatusCode.OK, true);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Builds the delivery ticket, which matches the check receipt but has no Destinatario
        /// block and ends with the customer's address and a closing ruled line.
        /// </summary>
        [HttpPost]
        public bool PrintDeliveryReceipt(string id)
        {
            if (Request.TryRetrieveToken(out token))
            {
                EpsonCommands epsoncomands = new EpsonCommands();
                var bytes = Encoding.ASCII.GetBytes(string.Empty);

                var vendaInfo = GetVendaInfo(id);

                // A sale that cannot be found is reported as false instead of an exception, and
                // nothing prints.
                if (vendaInfo == null)
                    return false;

                string ticketTitle = "TICKET DE ENTREGA";

                bytes = bytes.AddBytes(epsoncomands.Initialize());
                bytes = bytes.AddBytes(epsoncomands.CharacterCommands.PrintMode(9));
                bytes = bytes.AddBytes(Header(epsoncomands, vendaInfo.EmpresaInfo, ticketTitle));
                bytes = bytes.AddBytes(Items(epsoncomands, vendaInfo.Produtos));
                bytes = bytes.AddBytes(Totals(epsoncomands, vendaInfo));
                bytes = bytes.AddBytes(Footer(epsoncomands, vendaInfo.VendedorNome, vendaInfo.Codigo, vendaInfo.DataHoraMovimento));
                // The address comes after the footer, so it is the last data block before the
                // closing line.
                bytes = bytes.AddBytes(Address(epsoncomands, vendaInfo.Destinatario.Endereco));

                // Print mode is set again because the address block may have changed it.
                bytes = bytes.AddBytes(epsoncomands.CharacterCommands.PrintMode(9));
                bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                // Sixty-four dashes form the separator line.
                bytes = bytes.AddBytes(new String('-', 64) + "\n");
                bytes = bytes.AddBytes("www.loja.example\n");
                bytes = bytes.AddBytes(epsoncomands.PrintCommands.PartialCutAfterFeed(1));
                bytes = bytes.AddBytes(epsoncomands.PrintCommands.PrintFeedLines(2));
                bytes = bytes.AddBytes(epsoncomands.Initialize());
                this.printer80mm.Write(bytes);
            }
            else
                throw new Exception("Não foi possível obter o token de autênticação");

            return true;
        }

        [HttpPost]
        public bool PrintKitchenReceipt(string id, bool todos)
        {
            if (Request.TryRetrieveToken(out token))
            {
                EpsonCommands epsoncomands = new EpsonCommands();
                var bytes = Encoding.ASCII.GetBytes(string.Empty);

                var cozinhaInfo = GetCozinhaInfo(id, todos);

                if (cozinhaInfo == null)
                    return false;

                // The kitchen ticket has no header, footer or cut commands, only the items between
                // two initializes.
                bytes = bytes.AddBytes(epsoncomands.Initialize());
                bytes = bytes.AddBytes(epsoncomands.CharacterCommands.PrintMode(9));

                bytes = bytes.AddBytes(ItemsCozinha(epsoncomands, cozinhaInfo));
                bytes = bytes.AddBytes(epsoncomands.Initialize());

                // A configured kitchen printer takes the ticket, and otherwise it goes to the
                // receipt printer.
                if (printerKitchen != null)
                    printerKitchen.Write(bytes);
                else
                    this.printer80mm.Write(bytes);

                // Atualiza o timestamp de impressão dos itens vendidos
                UpdatePrintItens(id);
            }
            else
                throw new Exception("Não foi possível obter o token de autênticação");

            return true;
        }

        /// <summary>
        /// Prints one nozzle-calibration ticket covering one or more fuelings, chosen by the
        /// AbastecimentosId header, for the company in EmpresaId.
        /// </summary>
        [HttpPost]
        public bool PrintTicketAfericao()
        {
            if (Request.TryRetrieveToken(out token))
            {
                var abastecimentosId = Request.Headers.TryGetValue<string>("AbastecimentosId");
                Guid empresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");

                // Both headers are required. A missing or empty value throws before any lookup
                // runs.
                if (String.IsNullOrEmpty(abastecimentosId))
                    throw new Exception("É necessário informar o(s) ID(s) do abastecimento!");

                if (empresaId == Guid.Empty)
                    throw new Exception("É necessário informar a empresa!");

                EpsonCommands epsoncomands = new EpsonCommands();
                var bytes = Encoding.ASCII.GetBytes(string.Empty);

                var abstecimentoInfo = GetAbastecimentos(abastecimentosId);

                // A null lookup result returns false. An empty collection still prints the header
                // and the cut with no entries.
                if (abstecimentoInfo == null)
                    return false;

                var empresaInfo = GetEmpresaInfo(empresaId);

                bytes = bytes.AddBytes(epsoncomands.Initialize());
                bytes = bytes.AddBytes(epsoncomands.CharacterCommands.PrintMode(9));
                // The header here is built without the logo and with an empty second argument.
                bytes = bytes.AddBytes(HeaderWithoutLogo(epsoncomands, empresaInfo, "AFERIÇÃO DE BICO", ""));

                // Each fueling gets a block starting with 64 asterisks. Every field line ends with
                // "\n" followed by a LineFeed, which spaces the fields apart.
                foreach (Abastecimento value in abstecimentoInfo)
                {
                    bytes = bytes.AddBytes(new String('*', 64));
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.SetAlignment(Alignment.Left));
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("Data/Hora.........:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(String.Format(" {0:dd/MM/yyyy HH:mm}\n", value.DataHoraMovimento));
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("BICO.........:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + value.BicoNumero + "\n");
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("COMBUSTIVEL..:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + value.BicoDescricao + "\n");
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("QTDE.........:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    // Quantities and meter readings print with three decimals and grouped
                    // thousands, and the separators follow the current culture.
                    bytes = bytes.AddBytes(String.Format(" {0:#,##0.000}\n", value.Quantidade));
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("ENC. INICIAL.:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(String.Format(" {0:#,##0.000}\n", value.EncerranteInicial));
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("ENC. FINAL...:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(String.Format(" {0:#,##0.000}\n", value.EncerranteFinal));
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOn());
                    bytes = bytes.AddBytes("FUNC. ABAST..:");
                    bytes = bytes.AddBytes(epsoncomands.CharacterCommands.BoldOff());
                    bytes = bytes.AddBytes(" " + value.FuncionarioNome + "\n");
                    bytes = bytes.AddBytes(epsoncomands.PrintCommands.LineFeed());
                }

                // The cut comes once, after all fueling blocks, so they share a single strip of
                // paper.
                bytes = bytes.AddBytes(epsoncomands.PrintCommands.PartialCutAfterFeed(1));
                bytes = bytes.AddBytes(epsoncomands.PrintCommands.PrintFeedLines(2));
                bytes = bytes.AddBytes(epsoncomands.Initialize());
                this.printer80mm.Write(bytes);
            }
            else
                throw new Exception("Não foi possível obter o token de autênticação");

            return true;
        }

        /// <summary>
        /// Prints a cash-register entry chosen by the CaixaId and LancamentoId headers, with the
        /// ticket layout and copy count taken from the entry itself.
        /// </summary>
        [HttpPost]
        public bool PrintTicketLancamentoCaixa()
        {
            if (Request.TryRetrieveToken(out token))
            {
                EpsonCommands epsoncomands = new EpsonCommands();
                var bytes = Encoding.ASCII.GetBytes(string.Empty);

                var caixaId = Request.Headers.TryGetValue<string>("CaixaId");
                var lancamentoId = Request.Headers.TryGetValue<string>("LancamentoId");

                var sistemaOffline = Request.Headers.TryGetValue<bool>("SistemaOffline");

                // Both ids are required and throw when empty, while a missing entry returns false
                // below.
                if (String.IsNullOrEmpty(caixaId))
                    throw new Exception("É necessário informar o ID do caixa!");

                if (String.IsNullOrEmpty(lancamentoId))
                    throw new Exception("É necessário informar o ID do lançamento!");

                var lancamentoInfo = GetLancamentoCaixa(caixaId, lancamentoId);

                if (lancamentoInfo == null)
                    return false;

                // A null or zero ViasImpressao returns false without printing, so the entry
                // decides whether it prints at all.
                int? viasImp = lancamentoInfo?.ViasImpressao;

                if (!viasImp.HasValue)
                    return false;

                if (viasImp.Value == 0)
                    return false;

                // The company is looked up from the entry's own EmpresaId, before the switch, even
                // for branches that do not use it.
                var EmpresaInfo = GetEmpresaInfo(lancamentoInfo.EmpresaId);

                switch (lancamentoInfo.TipoId)
                {
                    case "REC":

                        // A REC entry on a PRE account prints two different receipts, built with
                        // true and then false for the fourth argument. Each is written right away,
                        // once, whatever ViasImpressao says.
                        if (lancamentoInfo.TipoContaId == "PRE")
                        {
                            bytes = GetCreditoPreReceipt(epsoncomands, lancamentoInfo, EmpresaInfo, true, sistemaOffline);
                            printer80mm.Write(bytes);

                            bytes = GetCreditoPreReceipt(epsoncomands, lancamentoInfo, EmpresaInfo, false, sistemaOffline);
                            printer80mm.Write(bytes);
                        }
                        else
                            bytes = GetDepositReceipt(epsoncomands, lancamentoInfo.Id.ToString(), sistemaOffline);

                        break;
                    case "VCL":
                        // VCL entries get their ticket from the entry id alone, without the
                        // company data.
                        bytes = GetValeCliente(epsoncomands, lancamentoInfo.Id.ToString());
                        break;
                    default:
                        // Every other TipoId uses the generic cash-entry ticket, built from the
                        // entry and its company.
                        bytes = GetLancamentoCaixa(epsoncomands, EmpresaInfo, lancamentoInfo);
                        break;
                }


                // REC entries on a PRE account were already written above. For the rest, the same bytes are written
                // ViasImpressao times, e.g. 2 gives two identical consecutive tickets.
                if (!(lancamentoInfo.TipoId == "REC" && lancamentoInfo.TipoContaId == "PRE"))
                {
                    //Impressão do recibo de caixa
                    for (int i = 1; i <= viasImp; i++)
                        printer80mm.Write(bytes);
                }
            }
            else
                throw new Exception("Não foi possível obter o token de autênticação");
            // True is returned once printing finishes, including the PRE path, which wrote its
            // receipts inside the switch.
            return true;
        }
    }
}
