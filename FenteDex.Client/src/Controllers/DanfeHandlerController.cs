/*
 * Prints a fiscal document fetched from the server, either as ESC/POS bytes on the 80mm printer or
 * as a PDF on the normal printer. RequestPrint stores the request token through GetToken and then
 * calls HandleChaveAcesso. HandleChaveAcesso fetches the stored document, checks for cancellation
 * events, unpacks and deserializes the nfeProc and fetches the emitter's logo. It then picks the
 * print path from the document model and the settings. Every server call here sends the stored
 * token, so GetToken has to succeed first, and any failure reaches RequestPrint's catch as a 500
 * with the message.
 */
using Syncfusion.Windows.Forms.PdfViewer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Lists;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.Client.Helpers;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public class DanfeHandlerController : BasePrinterController
    {
        private string GetDFeXml(string idnfe, string tipooperacao)
        {
            var apibaseurl = "/api/documentosfiscais/";
            // Passes the document id as Id; an empty response gives null instead of a deserialized
            // string.
            var result = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, apibaseurl, "getdocumentoxml", null, token, false, new KeyValuePair<string, string>("Id", idnfe));
            if (!string.IsNullOrEmpty(result))
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(result);
            }
            return null;
        }

        private bool IsDocumentoCancelado(string chnfe)
        {
            var apibaseurl = "/api/documentosfiscais/";
            // Asks for events of type 110111 on this key; one or more returned events count as
            // cancelled, and none counts as not cancelled.
            var result = RestHelper.DoRequest<IEnumerable<DFEventoDFe>>(ClientSettings.CaminhoServidor, apibaseurl, "Geteventos", null, token, false, new KeyValuePair<string, string>("ChaveNFe", chnfe), new KeyValuePair<string, string>("TipoEvento", "110111"));
            return result.Any();
        }

        public DFVendaInfo GetDFVendaInfo(string idnfe)
        {
            var apibaseurl = "/api/documentosfiscais/";
            // Returns the sale data that Print80mm hands to DanfeNFCeHelper.Payments.
            return RestHelper.DoRequest<DFVendaInfo>(ClientSettings.CaminhoServidor, apibaseurl, "getdfvendainfo/", null, token, false, new KeyValuePair<string, string>("IdNFe", idnfe));
        }

        /// <summary>
        /// Prints the fiscal document id on the printer its model is configured for.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage RequestPrint(string id, string tipooperacao = null)
        {
            try
            {
                // GetToken both checks for and stores the token that each lookup in
                // HandleChaveAcesso sends.
                if (GetToken())
                    HandleChaveAcesso(id, tipooperacao);
                else
                    throw new Exception("Não foi possível obter o token de autênticação");

                return Request.CreateResponse(HttpStatusCode.OK, true);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        private void HandleChaveAcesso(string idnfe, string tipoopercao)
        {
            // Stays "80mm" when the model is neither "55" nor "65", so the 80mm layout still
            // prints after an unknown model is logged.
            string tipoImpressao = "80mm";
            string content = GetDFeXml(idnfe, tipoopercao);
            // Keeps only the text before the first '|' as the stored document; with no '|' the
            // whole string is kept.
            var contentparts = content.Split('|');
            if (contentparts != null)
            {
                content = contentparts.FirstOrDefault();
            }
            // Checked before decoding, so a cancelled document still prints; only the 80mm path
            // shows a cancelled banner.
            var cancelado = IsDocumentoCancelado(idnfe);
            // The kept part is compressed Base64; DecompressFromBase64 yields the XML text that
            // UnSerializer turns into nfeProc.
            var xml = content.DecompressFromBase64();
            var nfeProc = XmlHelper.UnSerializer<nfeProc>(xml);
            // The logo is looked up by the emitter's CNPJ, or by its CPF when CNPJ is null.
            var logo = GetLogoImpressao(nfeProc.NFe.infNFe.emit.CNPJ ?? nfeProc.NFe.infNFe.emit.CPF);

            switch (nfeProc.NFe.infNFe.ide.mod)
            {
                case "55":
                    tipoImpressao = this.ClientSettings.NFeKindPrint;
                    break;
                case "65":
                    tipoImpressao = this.ClientSettings.NFCeKindPrint;
                    break;
                default:
                    this.LogEventos.WriteEntry("Modelo de documento desconhecido. [" + nfeProc.NFe.infNFe.ide.mod + "]");
                    break;
            }

            // The settings strings "80mm" and "Normal" choose the layout. Any other value is
            // logged and nothing prints, yet RequestPrint still answers 200.
            switch (tipoImpressao)
            {
                case "80mm":
                    Print80mm(nfeProc, logo, idnfe, cancelado);
                    break;
                case "Normal":
                    // PrintNormal gets content, which is the first '|' part as the server returned
                    // it, not the decompressed xml.
                    PrintNormal(content, nfeProc.NFe.infNFe.ide.mod, logo);
                    break;
                default:
                    this.LogEventos.WriteEntry("Tipo de impressão desconhecido. [" + tipoImpressao + "]");
                    break;
            }
        }

        private void PrintNormal(string xml, string mod, string logo)
        {
            // Model "55" prints as NFe in portrait, and every other model prints as NFCe in its
            // 80mm layout on the page (the only layouts FenteDex.Helpers.DanfeSharp has for an NFCe).
            Documento documento = mod == "55" ? Documento.NFe : Documento.NFCe;
            Orientacao orientacao = mod == "55" ? Orientacao.Retrato : Orientacao.Continuo_80mmEmA4;
            // The PDF bytes are loaded into a viewer that prints to the printer named in the
            // PrintNormal setting and is disposed afterwards.
            var data = xml.ToPDFByteArray(documento, orientacao, logo, true);
            using (var pdfViewerControl = new PdfViewerControl())
            {
                pdfViewerControl.Load(new MemoryStream(data));
                pdfViewerControl.PrintDocument.PrinterSettings.PrinterName = this.ClientSettings.PrintNormal;
                pdfViewerControl.Print(false);
            }
        }

        private void Print80mm(nfeProc nfeProc, string logo, string idnfe, bool cancelado)
        {
            // Builds the whole receipt as one byte array and writes it to the printer once at the
            // end, so nothing reaches the printer if any earlier step throws.
            var epson = new EpsonCommands();
            var bytesValue = Encoding.ASCII.GetBytes(string.Empty);
            var infNFe = nfeProc.NFe.infNFe;
            // protnfe is null when the document carries no protocol, and it goes to Footer as it
            // is.
            var protnfe = nfeProc.Protocolo.FirstOrDefault()?.infProt;
            var info = GetDFVendaInfo(idnfe);

            // Initialize followed by PrintMode(9) sets the base mode that each later section
            // returns to.
            bytesValue = bytesValue.AddBytes(epson.Initialize());
            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.PrintMode(9));
            bytesValue = bytesValue.AddBytes(DanfeNFCeHelper.Header(epson, infNFe.emit, logo));

            // A tpEmis other than "1" adds a contingency banner. After the banner, Initialize and
            // PrintMode(9) restore the base mode so that the enlarged bold font does not carry
            // into the items.
            if (infNFe.ide.tpEmis != "1")
            {
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SelectFont(48));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.Size(9));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOn());
                bytesValue = bytesValue.AddBytes("*** EMITIDO EM CONTINGÊNCIA ***\n");
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOff());
                bytesValue = bytesValue.AddBytes(epson.Initialize());
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.PrintMode(9));
                bytesValue = bytesValue.AddBytes(new string('-', 64));
                bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            }

            // A cancelled document gets a banner in the same style; a cancelled contingency
            // document prints both banners, contingency first.
            if (cancelado)
            {
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SelectFont(48));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.Size(9));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOn());
                bytesValue = bytesValue.AddBytes("*** DOCUMENTO CANCELADO ***\n");
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.BoldOff());
                bytesValue = bytesValue.AddBytes(epson.Initialize());
                bytesValue = bytesValue.AddBytes(epson.CharacterCommands.PrintMode(9));
                bytesValue = bytesValue.AddBytes(new string('-', 64));
                bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            }

            // Totals receives the item count of det along with the totals group.
            bytesValue = bytesValue.AddBytes(DanfeNFCeHelper.Items(epson, infNFe.det));
            bytesValue = bytesValue.AddBytes(DanfeNFCeHelper.Totals(epson, infNFe.det.Count, infNFe.total));
            bytesValue = bytesValue.AddBytes(DanfeNFCeHelper.Payments(epson, info));
            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
            // Semicolons in the additional information become line breaks on paper.
            bytesValue = bytesValue.AddBytes(infNFe.infAdic?.infCpl?.Replace(";", "\n"));
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.PrintFeedLines(2));
            // Footer gets the access key Id, the QR code text from infNFeSupl (null when that
            // group is absent), the identification, the protocol and the recipient.
            bytesValue = bytesValue.AddBytes(DanfeNFCeHelper.Footer(epson, infNFe.Id, nfeProc.NFe.infNFeSupl?.qrCode, infNFe.ide, protnfe, infNFe.dest));
            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.SetAlignment(Alignment.Center));
            bytesValue = bytesValue.AddBytes(epson.CharacterCommands.PrintMode(9));
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.LineFeed());
            bytesValue = bytesValue.AddBytes(new string('-', 64) + "\n");
            bytesValue = bytesValue.AddBytes("www.fornecedor.example\n");
            // Realizar o corte parcial.
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.PartialCutAfterFeed(1));
            bytesValue = bytesValue.AddBytes(epson.PrintCommands.PrintFeedLines(2));
            printer80mm.Write(bytesValue);
        }
    }
}
