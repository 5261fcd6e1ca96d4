/*
 * Builds, signs, validates and sends CT-e XML messages to the SEFAZ web services, and assembles
 * the final processed CT-e document from a sent CT-e and its response. Each public send method
 * serializes its model in the CT-e namespace, wraps the result in a cteDadosMsg element named in
 * the service's target namespace, and hands it to the inherited PostRequest, which returns the
 * typed response. Authorization also signs infCte, can append the QR code block, validates against
 * the versioned schema, and gzips and Base64-encodes the payload. The QR code block is added after
 * signing and before validation.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using static FenteDex.Helpers.DFe.Enumeradores;
using FenteDex.BaseModels.Leiautes.CTe;
using FenteDex.BaseModels.Leiautes.CTe.Envios;
using FenteDex.BaseModels.Leiautes.CTe.Eventos;
using FenteDex.BaseModels.Leiautes.CTe.Retornos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Exceptions;
using FenteDex.Library.DataObjects;

using NLog;

using FenteDex.Library.Helpers;

namespace FenteDex.Helpers.DFe.CTe
{
    public class SefazHelper : SOAPHelper
    {
        /// <summary>
        /// Used only by the catch blocks in Autorizacao; the other methods do not log.
        /// </summary>
        private readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Fixes the document type as CT-e for the inherited SOAP plumbing.
        /// </summary>
        public SefazHelper() : base(SefazTipoDocumentoEnum.CTe)
        {
        }
        /// <summary>
        /// Adiciona o tag infCTeSupl e qrCodCTe incluindo a url do QrCode
        /// </summary>
        /// <param name="xmldfe"></param>
        /// <param name="tpEmis"></param>
        /// <param name="qrCodeData"></param>
        /// <returns></returns>
        private string AddQrCode(string xmldfe, string tpEmis, QrCodeData qrCodeData)
        {
            var doc = XElement.Parse(xmldfe);
            var elementSign = doc.Descendants().FirstOrDefault(d => d.Name.LocalName == "DigestValue");

            // A tpEmis of "1" means normal emission and yields "Url?chCTe=…&tpAmb=…". Any other
            // value counts as contingency and also appends the sign parameter.
            string uri_qrcode = qrCodeData.Url + "?" + GetUrlQrCode(qrCodeData.ChaveAcesso, qrCodeData.TpAmb, tpEmis != "1");

            // In signed XML, the first child is infCte and the Signature follows it. Inserting
            // after it makes infCTeSupl the second child, which the index on the next line depends
            // on.
            doc.Elements().ElementAt(0).AddAfterSelf(new XElement(XmlHelper.GetXName("infCTeSupl", NamespaceXml)));
            // The URL is stored as CDATA so its & separators are not escaped as entities.
            doc.Elements().ElementAt(1).Add(new XElement(XmlHelper.GetXName("qrCodCTe", NamespaceXml), new XCData(uri_qrcode)));

            doc.Descendants(XmlHelper.GetXName("qrCode", NamespaceXml)).Attributes("xmlns").Remove();

            // XElement.ToString indents its output. Reloading with PreserveWhitespace false drops
            // those whitespace nodes, so OuterXml is compact.
            XmlDocument xmldoc = new XmlDocument() { PreserveWhitespace = false };
            xmldoc.LoadXml(doc.ToString());

            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Envia o documento para autorização
        /// </summary>
        /// <returns>Retorno da autorização</returns>
        public retCTe Autorizacao(CTeRoot dfedata, ServicoSefaz servicedata, bool syncrequest, QrCodeData qrCodeData)
        {
            // Serialization runs outside the try, so its errors are not wrapped as
            // CommunicationException.
            string xml = XmlHelper.DoSerializer(dfedata, NamespaceXml);

            try
            {
                // For example, a VersaoLayout of "4.00" selects the schema set "cte_v4.00".
                string schemaname = $"cte_v{servicedata.VersaoLayout}";
                XmlSchemaSet xmlSchema = GetXmlSchemaSet(schemaname);

                xml = SignDocument(xml, "infCte", "CTe");

                if (qrCodeData != null)
                    xml = AddQrCode(xml, dfedata.infCte.ide.tpEmis, qrCodeData);

                // This copies the signed, uncompressed XML for the response's XmlEnviado, because
                // xml is overwritten with Base64 below.
                string xmlEnviado = xml;

                // Validation runs after the QR code is added, so the schema checks the document
                // exactly as it is sent.
                ValidateSchema(xml, xmlSchema);

                //Comprimindo o xml de dados
                byte[] bXml = Encoding.UTF8.GetBytes(xml);
                using (MemoryStream msCompressedXML = new MemoryStream())
                {
                    // The inner using must close the GZipStream before ToArray runs. Closing it
                    // writes the final gzip block and trailer; reading earlier would give
                    // truncated data.
                    using (GZipStream gzCompressedXML = new GZipStream(msCompressedXML, CompressionMode.Compress))
                    {
                        gzCompressedXML.Write(bXml, 0, bXml.Length);
                    }
                    xml = Convert.ToBase64String(msCompressedXML.ToArray());
                }

                // The Base64 text becomes the text content of cteDadosMsg, unlike the other
                // methods, which embed the XML as child elements.
                string retorno = new XElement($"{{{servicedata.TargetNS}}}cteDadosMsg", xml).ToString(SaveOptions.DisableFormatting);

                var dfeRetEnvio = PostRequest<retCTe>(retorno, servicedata);

                if (dfeRetEnvio is null)
                {
                    throw new SefazEmptyReturnMessage();
                }

                // int.Parse throws on a missing or non-numeric cStat, and that exception is not
                // caught here.
                var cstat = int.Parse(dfeRetEnvio.cStat);
                var xmotivo = dfeRetEnvio.xMotivo;

                dfeRetEnvio.XmlEnviado = xmlEnviado;

                // When the response has no protCTe, the protocol status defaults to 0 and its
                // reason to null.
                return Utils.ValidateXml_Autorizacao(dfeRetEnvio, cstat, xmotivo, dfeRetEnvio.XmlEnviado, dfeRetEnvio.XmlRetorno, int.Parse(dfeRetEnvio?.protCTe?.infProt?.cStat ?? "0"), dfeRetEnvio?.protCTe?.infProt?.xMotivo, syncrequest, dfedata.infCte.ide.mod);
            }
            catch (WebException webex)
            {
                // Only WebException and SoapException are logged and rewrapped. The new exception
                // keeps the message and the original's InnerException.
                Logger.Error(webex);
                throw new CommunicationException(webex.Message, webex.InnerException);
            }
            catch (SoapException soapex)
            {
                Logger.Error(soapex);
                throw new CommunicationException(soapex.Message, soapex.InnerException);
            }
        }

        #region Método ConsultaSituacao

        /// <summary>
        /// Consulta a situação do documento
        /// </summary>
        /// <returns></returns>
        public retConsSitCTe ConsultaSituacao(consSitCTe consulta, ServicoSefaz servicedata)
        {
            try
            {
                //Geração do xml a ser enviado para a SEFAZ
                string xml = XmlHelper.DoSerializer(consulta, NamespaceXml);
                string schemaname = $"cte_v{servicedata.VersaoLayout}";
                GetXmlSchemaSet(schemaname);

                // The query is sent as plain XML, with no signing, compression or schema
                // validation.
                string retorno = new XElement($"{{{servicedata.TargetNS}}}cteDadosMsg", XElement.Parse(xml)).ToString(SaveOptions.DisableFormatting);

                var retCTe = PostRequest<retConsSitCTe>(retorno, servicedata);

                if (retCTe is null)
                {
                    throw new SefazEmptyReturnMessage();
                }

                int cstat = int.Parse(retCTe.cStat);
                string xmotivo = retCTe.xMotivo;

                return Utils.ValidateXml_ConsultaSituacao(retCTe, cstat, xmotivo, retCTe.XmlRetorno);
            }
            catch (DFeRejeicaoException rejeicaoex)
            {
                // A rejection is rethrown as a new exception carrying the same cStat and Motivo.
                throw new DFeRejeicaoException(rejeicaoex.cStat, rejeicaoex.Motivo);
            }
            catch (WebException webex)
            {
                throw new CommunicationException(webex.Message, webex.InnerException);
            }
            catch (SoapException soapex)
            {
                throw new CommunicationException(soapex.Message, soapex.InnerException);
            }
        }

        #endregion Método ConsultaSituacao

        #region Metodos Seguranca - GetUrlQrCode

        private string GetUrlQrCode(string chave_acesso, string tipo_ambiente, bool IsOffline = false)
        {
            // The normal emission URL carries only the key and environment. Contingency adds a
            // sign: the access key signed with the certificate's RSA key (SHA-1), in Base64.
            if (!IsOffline)    //Normal
            {
                return $"chCTe={chave_acesso}&tpAmb={tipo_ambiente}";
            }
            else    //Emitido em contingência
            {
                return $"chCTe={chave_acesso}&tpAmb={tipo_ambiente}&sign={QrCodeHelper.SignStr(chave_acesso, Certificate)}";
            }
        }

        #endregion

        #region Método CriaProcesso

        /// <summary>
        /// Builds a cteProc envelope from the CT-e and the protocol and event elements found in the
        /// SEFAZ response.
        /// </summary>
        public string CriaProcesso(string dfe, string retorno, string versaolayout)
        {
            XDocument procCTe = new XDocument(
                new XDeclaration("1.0", "UTF-8", string.Empty));

            XElement cte_proc = new XElement(XmlHelper.GetXName("cteProc", NamespaceXml), new XAttribute("versao", versaolayout));

            var dfeData = XElement.Parse(dfe);

            // A dfe whose root contains CTe as a direct child contributes that child. A dfe whose
            // root is CTe itself is added whole. Anything else throws, with the input text in the
            // inner exception.
            if (dfeData.Element(XmlHelper.GetXName("CTe", NamespaceXml)) is null)
            {
                if (dfeData.Name == XmlHelper.GetXName("CTe", NamespaceXml))
                {
                    cte_proc.Add(dfeData);
                }
                else
                {
                    throw new InvalidOperationException($"Elemento CTe não encontrado no xml.", new Exception(dfe));
                }
            }
            else
            {
                cte_proc.Add(dfeData.Element(XmlHelper.GetXName("CTe", NamespaceXml)));
            }

            // A null or empty retorno produces a cteProc holding only the CT-e.
            if (!string.IsNullOrEmpty(retorno))
            {
                var dfeRetorno = XElement.Parse(retorno);

                // Only direct children of the response root are taken. Every protCTe precedes
                // every procEventoCTe, whatever their order in the response.
                foreach (var item in dfeRetorno.Elements().Where(e => e.Name == XmlHelper.GetXName("protCTe", NamespaceXml)))
                {
                    cte_proc.Add(item);
                }
                foreach (var item in dfeRetorno.Elements().Where(e => e.Name == XmlHelper.GetXName("procEventoCTe", NamespaceXml)))
                {
                    cte_proc.Add(item);
                }
            }

            // Drops the explicit xmlns attributes brought over from the response; the elements'
            // names keep their namespace.
            cte_proc.Descendants(XmlHelper.GetXName("protCTe", NamespaceXml)).Attributes("xmlns").Remove();
            cte_proc.Descendants(XmlHelper.GetXName("procEventoCTe", NamespaceXml)).Attributes("xmlns").Remove();

            procCTe.Add(cte_proc);

            return procCTe.ToString(SaveOptions.DisableFormatting);
        }

        #endregion Método CriaProcesso

        #region Recepção Evento
        /// <summary>
        /// Envia o evento assinado
        /// </summary>
        /// <returns></returns>
        public retEventoCTe RecepcaoEvento(eventoCTe data, ServicoSefaz servicedata, string schemaname)
        {
            // Unlike Autorizacao, this method has no try/catch, so signing, validation and
            // transport errors reach the caller unwrapped.
            string xml = XmlHelper.DoSerializer(data, NamespaceXml);

            //Fazendo a assinatura do XML
            xml = SignDocument(xml, "infEvento", "eventoCTe");

            //validar o xml
            var xmlSchema = GetXmlSchemaSet(schemaname);
            // The caller supplies the schema name, because the schema differs by event type.
            ValidateSchema(xml, xmlSchema);

            //enviar o xml
            string retorno = new XElement($"{{{servicedata.TargetNS}}}cteDadosMsg", XElement.Parse(xml)).ToString(SaveOptions.DisableFormatting);
            // The response is returned without checking for null or cStat.
            return PostRequest<retEventoCTe>(retorno, servicedata);
        }
        #endregion Recepção Evento

        #region Status Serviço
        /// <summary>
        /// Sends the status query unsigned and unvalidated. The typed response is returned as is,
        /// possibly null.
        /// </summary>
        public retConsStatServCte StatusServico(consStatServCte data, ServicoSefaz servicedata)
        {
            string xml = XmlHelper.DoSerializer(data, NamespaceXml);

            string retorno = new XElement($"{{{servicedata.TargetNS}}}cteDadosMsg", XElement.Parse(xml)).ToString(SaveOptions.DisableFormatting);
            return PostRequest<retConsStatServCte>(retorno, servicedata);
        }
        #endregion Status Serviço
    }
}
