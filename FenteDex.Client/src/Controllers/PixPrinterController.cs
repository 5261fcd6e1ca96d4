/*
 * Prints Pix slips on the 80mm printer chosen by BasePrinterController: a QR code for a charge,
 * and a receipt that can be repeated in several copies. Each action first stores the request token
 * through GetToken and reads its inputs from the headers and body. It then builds a prefix of
 * Initialize and PrintMode(9) and passes it to a helper that appends the content and writes it.
 * Body reads block on .Result. Any exception, including a missing token or an unknown company,
 * returns a 500 with its message; success answers 200 with true.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using FenteDex.Client.Helpers;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public class PixPrinterController : BasePrinterController
    {
        /// <summary>
        /// Prints the Pix QR code: the payload is the request body, EmpresaId and Valor are headers.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PrintQrCode()
        {
            try
            {
                if (GetToken())
                {
                    // EmpresaId is read from the headers as a Guid and Valor as a decimal; the raw
                    // body is the QR payload and is printed as it is.
                    var empresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                    var valor = Request.Headers.TryGetValue<decimal>("Valor");
                    var texto = Request.Content.ReadAsStringAsync().Result;

                    var epson = new EpsonCommands();
                    var bytes = Encoding.ASCII.GetBytes(string.Empty);
                    bytes = bytes.AddBytes(epson.Initialize());
                    bytes = bytes.AddBytes(epson.CharacterCommands.PrintMode(9));
                    // The QR helper sends the stored token when it looks up the company, so it has
                    // to run after GetToken.
                    ConteudoImpressaoQrCode(epson, texto, bytes, empresaId, valor);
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
        /// Prints the Pix receipt: the body is a form with texto and venda; Copias and Cancelamento
        /// are headers.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PrintComprovante()
        {
            try
            {
                if (GetToken())
                {
                    // A missing Copias header yields null and therefore one copy; Cancelamento is
                    // read as a bool.
                    var copias = Request.Headers.TryGetValue<int?>("Copias");
                    var isCancelamento = Request.Headers.TryGetValue<bool>("Cancelamento");
                    var form = Request.Content.ReadAsFormDataAsync().Result;

                    var epson = new EpsonCommands();
                    var bytes = Encoding.ASCII.GetBytes(string.Empty);
                    bytes = bytes.AddBytes(epson.Initialize());
                    bytes = bytes.AddBytes(epson.CharacterCommands.PrintMode(9));
                    // A missing texto field prints as empty text. The venda field is passed as it
                    // is, and a null or empty value skips the sale details.
                    ConteudoImpressaoComprovante(epson, form["texto"] ?? "", copias ?? 1, bytes, isCancelamento, form["venda"]);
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

        private void ConteudoImpressaoComprovante(ICommands epson, String texto, int copias, byte[] bytesValue, bool isCancelamento = false, string vendaString = "")
        {
            var prefixo = bytesValue;
            // A copy count below one prints nothing. Each copy is cut and written on its own, so
            // two copies make two Write calls.
            for (int j = 0; j < copias; j++)
            {
                // Each copy starts again from the prefix, so no copy repeats the ones before it.
                bytesValue = prefixo;
                int i = 0;
                // Lines are split on '\n', and empty lines are skipped without advancing i, so the
                // header block goes above the first non-empty line. For texto "A\n\nB", each copy
                // prints the header, then "A" centered in bold, then "B" on the left. A texto with
                // no non-empty lines prints no header.
                foreach (var item in texto.Split('\n'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        if (i == 0)
                        {
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
                            bytesValue = bytesValue.AddBytes(new string('-', 64));
                            // Only a cancellation switches the title to the larger font; a sale
                            // keeps the base font in bold.
                            if (isCancelamento)
                            {
                                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SelectFont(6));
                                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.Size(9));
                            }
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOn());
                            bytesValue = bytesValue.AddBytes("\n*** " + ( isCancelamento ? "CANCELAMENTO" : "VENDA") + " PIX ***\n");
                            // Initialize and PrintMode(9) reset font, size and bold after the
                            // title, before the second separator.
                            bytesValue = bytesValue.AddBytes(epson.Initialize());
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.PrintMode(9));
                            bytesValue = bytesValue.AddBytes(new string('-', 64));
                            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOn());
                            bytesValue = bytesValue.AddBytes(item ?? "");
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOff());
                            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
                            // The left alignment set here holds for every later line of this copy.
                            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Left));
                        }
                        else
                        {
                            bytesValue = bytesValue.AddBytes(item ?? "");
                            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
                        }
                        i++;
                    }
                }
                // Sale details print only for a sale, never for a cancellation, and only when
                // venda has text.
                if (!string.IsNullOrEmpty(vendaString) && !isCancelamento)
                {
                    bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
                    bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
                    bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOn());
                    bytesValue = bytesValue.AddBytes("\n--- DETALHES DA VENDA ---\n");
                    bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOff());
                    bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
                    bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Left));
                    bytesValue = bytesValue.AddBytes(vendaString ?? "");
                }
                // Each copy ends with a partial cut, so the copies come off as separate slips.
                bytesValue = bytesValue.AddBytes(epson.PrintCommands.PartialCutAfterFeed(2));
                printer80mm.Write(bytesValue);
            }
        }

        private void ConteudoImpressaoQrCode(ICommands epson, string texto, byte[] bytesValue, Guid empresaId, decimal valor)
        {
            // An unknown company stops the print before anything is written, and its message
            // reaches the caller in the 500 response.
            var empresa = GetEmpresaInfo(empresaId) ?? throw new Exception("Empresa não localizada!");
            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
            bytesValue = bytesValue.AddBytes("QRCODE - PAGAMENTO PIX");
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes("Posto: " + empresa.Nome);
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            // Prints the client machine's local time as day/month/year and 24-hour hours:minutes.
            bytesValue = bytesValue.AddBytes(string.Format("Data/Hora: {0:dd/MM/yyyy HH:mm}", DateTime.Now));
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            // The QR sequence sets the model, module size and error level, then stores the
            // payload. PrintBuffer comes after SetData so that the printed symbol holds this
            // payload.
            bytesValue = bytesValue.AddBytes(epson.QrCodeCommands.SetModel(50));
            bytesValue = bytesValue.AddBytes(epson.QrCodeCommands.SetSize(6));
            bytesValue = bytesValue.AddBytes(epson.QrCodeCommands.SetErroLevel(48));
            bytesValue = bytesValue.AddBytes(epson.QrCodeCommands.SetData(texto));
            bytesValue = bytesValue.AddBytes(epson.QrCodeCommands.PrintBuffer());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes("Valor: R$ " + valor.FormatValueDFe(2));
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes("www.fornecedor.example");
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.PartialCutAfterFeed(2));
            printer80mm.Write(bytesValue);
        }
    }
}
