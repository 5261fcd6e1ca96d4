/*
 * Prints change-credit receipts for a sale. The sale is identified by the "VendaId" request
 * header, and the request's token must be retrieved first. The action loads the sale and then its
 * company. For each change entry whose financial document id is "PRE", it adds two receipts to a
 * single Epson command builder.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Library.Extensions;

namespace FenteDex.Client.Controllers
{
    public partial class VendasHandlerController : BasePrinterController
    {
        [HttpGet]
        public HttpResponseMessage PrintTicketTrocoVenda()
        {
            // Without a retrievable token, an exception is thrown rather than an error response
            // being returned.
            if (Request.TryRetrieveToken(out token))
            {
                EpsonCommands printerCommands = new EpsonCommands();

                var vendaId = Request.Headers.TryGetValue<string>("VendaId");

                if (string.IsNullOrEmpty(vendaId))
                {
                    throw new Exception("É necessário informar o ID da venda!");
                }

                var venda = GetVendaInfo(vendaId);

                if (venda == null)
                {
                    // An unknown sale still answers HTTP 200, with false in the body, so callers
                    // must read the body to detect it.
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, false);
                }

                var empresaInfo = GetEmpresaInfo(venda.EmpresaId);

                foreach (var troco in venda.Trocos)
                {
                    var documento = troco.DocumentoFinanceiroId;

                    if (documento == "PRE")
                    {
                        // The two calls differ only in the first flag, so each "PRE" entry adds a
                        // pair of receipts to the same printerCommands. Several "PRE" entries
                        // repeat the pair with the same sale data.
                        GetCreditoPreTrocoReceipt(printerCommands, venda, empresaInfo, true, false);
                        GetCreditoPreTrocoReceipt(printerCommands, venda, empresaInfo, false, false);

                    }
                }
            }
            else
            {
                throw new Exception("Não foi possível obter o token de autênticação");
            }

            // The response is true even when no entry was "PRE" and nothing was added.
            return Request.CreateResponse(System.Net.HttpStatusCode.OK, true);
        }
    }
}
