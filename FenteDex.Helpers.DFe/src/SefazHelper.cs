using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.DataObjects;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Helpers;

namespace FenteDex.Helpers.DFe
{
    /// <summary>
    /// Wraps the tax authority's NF-e and NFC-e SOAP services. Each call serialises the request,
    /// signs and validates it where needed, wraps it in the service's target namespace and posts
    /// it. Return codes are checked before the response is handed back.
    /// </summary>
    public class SefazHelper : SOAPHelper
    {
        NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        
        #region Métodos (das classes que herdam DFeHelper)

        /// <summary>
        /// The base is fixed to the NFe document type. The NFC-e (model 65) is told apart by
        /// ide.mod or servicedata.Modelo, not by the type passed to the base.
        /// </summary>
        public SefazHelper() : base(Enumeradores.SefazTipoDocumentoEnum.NFe) { }
        /// <summary>
        /// Serviço Autorizacao
        /// </summary>
        /// <param name="dfedata"></param>
        /// <param name="servicedata"></param>
        /// <param name="syncrequest"></param>
        /// <returns></returns>
        public retEnviNFe Autorizacao(NFe dfedata, ServicoSefaz servicedata, bool syncrequest, QrCodeData qrCodeData)
        {
            // Serialised before the try so the catch blocks can put this XML into the offline
            // exception. If a later step fails, the XML may still be unsigned or lack the QR code.
            string xmldfe = XmlHelper.DoSerializer(dfedata, NamespaceXml);
            try
            {
                string schemaname = "nfe_v" + servicedata.VersaoLayout;

                var _schema = GetXmlSchemaSet(schemaname, null);

                // Signing has to come before the QR code. The QR link reads the signature's
                // DigestValue, and infNFeSupl is placed outside the signed infNFe.
                xmldfe = SignDocument(xmldfe, "infNFe", "NFe");

                #region QRCode

                // Only model 65 (NFC-e) carries a QR code, and only when qrCodeData is supplied.
                // Without it the document goes out with no infNFeSupl.
                if (dfedata.infNFe.ide.mod == "65" && qrCodeData != null)
                {
                    string tp_IdDest = string.Empty;
                    string tpEmis = dfedata.infNFe.ide.tpEmis;
                    string idDest = string.Empty;

                    // tp_IdDest and idDest stay empty when there is no recipient, or when the
                    // recipient has neither CNPJ nor CPF. Both values are read from emit, not from
                    // dest. AddQrCode takes them but does not use them.
                    if (dfedata.infNFe.dest != null)
                    {
                        if (!string.IsNullOrEmpty(dfedata.infNFe.dest.CNPJ))
                        {
                            idDest = dfedata.infNFe.emit.CNPJ;
                            tp_IdDest = "1";
                        }
                        else if (!string.IsNullOrEmpty(dfedata.infNFe.dest.CPF))
                        {
                            idDest = dfedata.infNFe.emit.CPF;
                            tp_IdDest = "2";
                        }
                    }

                    xmldfe = AddQrCode(xmldfe, tpEmis, tp_IdDest, idDest, qrCodeData);

                }

                #endregion

                // Validation runs on the signed document with the QR code in place. A schema
                // failure here is thrown before anything is sent.
                ValidateSchema(xmldfe, _schema);

                // idLote is the local clock at second resolution plus "1". "hh" is a 12-hour
                // clock, so 09:00 and 21:00 on the same day give the same lot number.
                var dadosmsg = new XElement("{http://www.portalfiscal.inf.br/nfe}enviNFe",
                                   new XAttribute("versao", servicedata.VersaoLayout),
                                   new XElement(XmlHelper.GetXName("idLote", NamespaceXml), (DateTime.Now.ToString("yyyyMMddhhmmss") + "1")),
                                   new XElement(XmlHelper.GetXName("indSinc", NamespaceXml), syncrequest ? "1" : "0"),
                                   XElement.Parse(xmldfe));

                var body = new XElement(XNamespace.Get(servicedata.TargetNS) + "nfeDadosMsg", dadosmsg).ToString(SaveOptions.DisableFormatting);

                // A null response is treated as no answer and switches to offline contingency, for
                // both models. The exception carries the SOAP body.
                var response = PostRequest<retEnviNFe>(body, servicedata) ?? throw new ContingenciaOffLineException(body);

                // int.Parse throws if cStat is missing or not numeric. When protNFe is absent, the
                // protocol status defaults to 0.
                int cStat = int.Parse(response.cStat);
                string xMotivo = response.xMotivo;

                // Set before validation so callers can read the document exactly as it was sent.
                response.XmlEnviado = xmldfe;

                return Utils.ValidateXml_Autorizacao(response, cStat, xMotivo, response.XmlEnviado, response.XmlRetorno, int.Parse(response?.protNFe?.infProt?.cStat??"0"),response?.protNFe?.infProt?.xMotivo, syncrequest, modeloDF: dfedata.infNFe.ide.mod);
            }
            catch (WebException ex)
            {
                Logger.Error(ex);

                // Only NFC-e falls back to offline contingency on transport or SOAP faults. NF-e
                // surfaces a CommunicationException instead.
                if (servicedata.Modelo == "65")
                {
                    throw new ContingenciaOffLineException(xmldfe);
                }

                throw new CommunicationException(ex.Message, ex.InnerException);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                Logger.Error(ex);

                if (servicedata.Modelo == "65")
                {
                    throw new ContingenciaOffLineException(xmldfe);
                }

                throw new CommunicationException(ex.Message, ex.InnerException);
            }                     
        }

        /// <summary>
        /// IsAddHeader switches to a body wrapped in consultaCadastro, which some endpoints need.
        /// The method retries once with that wrapper on cStat 215 and never recurses a second time,
        /// because the retry has IsAddHeader set to true.
        /// </summary>
        public retConsCad ConsultaCadastro(string xmlrequest, ServicoSefaz servicedata, bool IsAddHeader = false)
        {
            retConsCad response;

            if (IsAddHeader)
            {
                XNamespace apacheaxis = servicedata.TargetNS;

                var body = new XElement("{" + servicedata.TargetNS + "}consultaCadastro",
                                new XElement(apacheaxis + "nfeDadosMsg", XElement.Parse(xmlrequest))).ToString(SaveOptions.DisableFormatting);

                response = PostRequest<retConsCad>(body, servicedata);
            }
            else
            {
                var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                                XElement.Parse(xmlrequest)).ToString(SaveOptions.DisableFormatting);

                response = PostRequest<retConsCad>(body, servicedata);
            }


            // Status and reason come from infCons, not the root. A response with no infCons throws
            // here.
            int cStat = int.Parse(response.infCons.cStat);
            string xMotivo = response.infCons.xMotivo;

            // 111 and 112 are the only statuses returned as results. Any other status except the
            // one-time 215 retry becomes a DFeRejeicaoException.
            List<int> statusRetornoPermitidos = new List<int>() { 111, 112 };

            if (statusRetornoPermitidos.Contains(cStat))
            {
                return response;
            }

            if (cStat.Equals(215) && !IsAddHeader)
            {
                return ConsultaCadastro(xmlrequest, servicedata, true);
            }

            throw new DFeRejeicaoException(cStat.ToString(), xMotivo);
        }

        /// <summary>
        /// Serviço ConsultaSituacao
        /// </summary>
        /// <param name="consulta"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retConsSitNFe ConsultaSituacao(consSitNFe consulta, ServicoSefaz servicedata)
        {
            
            try
            {
                string xmlrequest = XmlHelper.DoSerializer(consulta, NamespaceXml);

                var schemaname = "nfe_v" + servicedata.VersaoLayout;
                // The schema set is loaded but the request is not validated against it.
                var _schema = GetXmlSchemaSet(schemaname, null);

                var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                                   XElement.Parse(xmlrequest)).ToString(SaveOptions.DisableFormatting);

                var response = PostRequest<retConsSitNFe>(body, servicedata);

                int cStat = int.Parse(response.cStat);
                string xMotivo = response.xMotivo;

                return Utils.ValidateXml_ConsultaSituacao(response, cStat, xMotivo, response.XmlRetorno);
            }
            catch (DFeRejeicaoException ex)
            {
                throw new DFeRejeicaoException(ex.cStat, ex.Motivo);
            }
            catch (WebException ex)
            {
                throw new CommunicationException(ex.Message, ex.InnerException);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw new CommunicationException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Junta o Xml enviado com o Xml recebido em apenas 1 Xml (Serializa em classes para pegar a propriedade OuterXml no final processamento - Método inviável quando o XML tem tamanho grande
        /// </summary>
        /// <param name="dfe"></param>
        /// <param name="retorno"></param>
        /// <returns></returns>
        public string CriaProcesso(string dfe, string retorno, string versaolayout)
        {
            // Builds nfeProc with the NFe followed by its protocols and events, in that order. The
            // input can be a bare NFe root or an element that contains NFe as a child. Anything
            // else throws, with the input XML kept as the inner exception's message.
            XDocument xmldoc = new XDocument(new XDeclaration("1.0", "UTF-8", string.Empty), null);
            XElement nfeProc = new XElement(XmlHelper.GetXName("nfeProc", NamespaceXml),
                               new XAttribute("versao", versaolayout));

            XElement xmlDfe = XElement.Parse(dfe);
            
            if (xmlDfe.Element(XmlHelper.GetXName("NFe", NamespaceXml)) == null)
            {
                if (xmlDfe.Name == XmlHelper.GetXName("NFe", NamespaceXml))
                {
                    nfeProc.Add(xmlDfe);
                }
                else
                {
                    throw new InvalidOperationException("Elemento NFe não encontrado no xml.", new Exception(dfe));
                }
            }
            else
            {
                nfeProc.Add(xmlDfe.Element(XmlHelper.GetXName("NFe", NamespaceXml)));
            }

            // An empty retorno gives an nfeProc holding only the NFe. Only direct children of the
            // return's root are taken, so a protNFe nested deeper is not added.
            if (!string.IsNullOrEmpty(retorno))
            {
                var xmlRetorno = XElement.Parse(retorno);

                foreach (var item in xmlRetorno.Elements().Where(e => e.Name == XmlHelper.GetXName("protNFe", NamespaceXml)))
                {
                    nfeProc.Add(item);
                }

                foreach (var item in xmlRetorno.Elements().Where(e => e.Name == XmlHelper.GetXName("procEventoNFe", NamespaceXml)))
                {
                    nfeProc.Add(item);
                }
            }

            // Drops explicit xmlns attributes that the copied elements bring from their source, so
            // the merged tree does not repeat the namespace declaration.
            nfeProc.Descendants(XmlHelper.GetXName("protNFe", NamespaceXml)).Attributes("xmlns").Remove();
            nfeProc.Descendants(XmlHelper.GetXName("procEventoNFe", NamespaceXml)).Attributes("xmlns").Remove();
            
            xmldoc.Add(nfeProc);

            return xmldoc.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Obter CSC da NFCe
        /// </summary>
        /// <param name="xmlrequest"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retAdmCscNFCe CscNFCe(string xmlrequest, ServicoSefaz servicedata)
        {
            // Sent without serialisation or signing, and no status is checked. The caller gets
            // whatever retAdmCscNFCe is returned.
            var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                        XElement.Parse(xmlrequest)).ToString(SaveOptions.DisableFormatting);

            return PostRequest<retAdmCscNFCe>(body, servicedata);
        }

        /// <summary>
        /// Serviço NFeDistribuicaoDFe - Distribuição da NF-e e demais DF-e
        /// </summary>
        /// <param name="queryData"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retDistDFeInt Distribuicao(distDFeInt queryData, ServicoSefaz servicedata)
        {
            string xmlrequest = XmlHelper.DoSerializer(queryData, NamespaceXml);

            var object_response = "nfeDadosMsg";

            var apacheaxis = XNamespace.Get(servicedata.TargetNS);

            // The distribution service needs the message inside nfeDistDFeInteresse, unlike most
            // calls here, which send nfeDadosMsg at the top level.
            var body = new XElement("{" + servicedata.TargetNS + "}nfeDistDFeInteresse",
                new XElement(apacheaxis + object_response, XElement.Parse(xmlrequest))).ToString(SaveOptions.DisableFormatting);

            return PostRequest<retDistDFeInt>(body, servicedata);
        }

        /// <summary>
        /// Serviço NfeInutilizacao
        /// </summary>
        /// <param name="data"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retInutNFe Inutilizacao(inutNFe data, ServicoSefaz servicedata)
        {
            string xmldfe = XmlHelper.DoSerializer(data, NamespaceXml);

            // Only infInut is signed. The response status is not validated, so the caller has to
            // check cStat.
            xmldfe = SignDocument(xmldfe, "infInut", "inutNFe");

            var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                XElement.Parse(xmldfe)).ToString(SaveOptions.DisableFormatting);

            return PostRequest<retInutNFe>(body, servicedata);
        }

        /// <summary>
        /// Recepção de Evento
        /// </summary>
        /// <param name="data"></param>
        /// <param name="servicedata"></param>
        /// <param name="schemaname"></param>
        /// <returns></returns>
        public retEnvEvento RecepcaoEvento(envEvento data, ServicoSefaz servicedata, string schemaname)
        {
            string xmldfe = XmlHelper.DoSerializer(data, NamespaceXml);

            xmldfe = SignDocument(xmldfe, "infEvento", "evento");

            // Schema validation is optional. It is skipped when schemaname is null or empty.
            if (!string.IsNullOrEmpty(schemaname))
            {
                var _schema = GetXmlSchemaSet(schemaname, null);

                ValidateSchema(xmldfe, _schema);
            }

            var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                                XElement.Parse(xmldfe)).ToString(SaveOptions.DisableFormatting);

            return PostRequest<retEnvEvento>(body, servicedata);

        }

        /// <summary>
        /// Consultar Resposta de Autorizacao (Sincrono só funciona com lote até 50 notas)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retConsReciNFe RetAutorizacao(consReciNFe query, ServicoSefaz servicedata)
        {
            string xmlrequest = XmlHelper.DoSerializer(query, NamespaceXml);

            retConsReciNFe resultado;

            // ValidateXml_RetornoAutorizacao returns default (null) both for 215/242 and for other
            // statuses below 201 apart from 106. IsDefault catches that first, so this loop always
            // ends after one pass and null means "no final result yet".
            do
            {

                var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                XElement.Parse(xmlrequest)).ToString(SaveOptions.DisableFormatting);

                var response = PostRequest<retConsReciNFe>(body, servicedata);

                int cStat = int.Parse(response.cStat);
                string xMotivo = response.xMotivo;

                resultado = Utils.ValidateXml_RetornoAutorizacao(response, cStat, xMotivo, response.XmlRetorno);

                if (resultado.IsDefault())
                {
                    return null;
                }
            }
            while (resultado == null);

            return resultado as retConsReciNFe;
        }

        /// <summary>
        /// Consulta Status do Serviço
        /// </summary>
        /// <param name="data"></param>
        /// <param name="servicedata"></param>
        /// <returns></returns>
        public retConsStatServ StatusServico(consStatServ data, ServicoSefaz servicedata)
        {
            string xmlrequest = XmlHelper.DoSerializer(data, NamespaceXml);

            var body = new XElement("{" + servicedata.TargetNS + "}nfeDadosMsg",
                                XElement.Parse(xmlrequest)).ToString(SaveOptions.DisableFormatting);

            return PostRequest<retConsStatServ>(body, servicedata);
        }
        #endregion

        #region QRCode

        private string AddQrCode(string xmldfe, string tpEmis, string tpIdDest, string idDest, QrCodeData qrCodeData)
        {
            string urlQrCode = string.Empty;
            XElement xmldocDfe = XElement.Parse(xmldfe);

            // Assumes the document is already signed. In the branch that reads _digest.Value, a
            // missing DigestValue throws NullReferenceException.
            XElement _digest = xmldocDfe.Descendants().FirstOrDefault(d => d.Name.LocalName == "DigestValue");

            //Monta a url colocando o Id CSC
            if (tpEmis == "1")
            {
                // tpEmis "1" is normal emission and uses the short link: key, version, environment
                // and CSC id, hashed with the CSC. Every other emission type also adds the date,
                // total and DigestValue.
                urlQrCode = GetUrlQrCode(qrCodeData.ChaveAcesso, "2", qrCodeData.TpAmb, qrCodeData.IdCsc, qrCodeData.NumeroCsc);
            }
            else
            {
                urlQrCode = GetUrlQrCode(qrCodeData.ChaveAcesso, "2", qrCodeData.TpAmb, qrCodeData.DiaEmissao, qrCodeData.ValorNF, _digest.Value, qrCodeData.IdCsc, qrCodeData.NumeroCsc);
            }
            

            //Colocando a informação de consumidor na url
            qrCodeData.Url = qrCodeData.Url.TrimEnd(new char[] { '?' });
            // The base URL is saved back to qrCodeData with any trailing '?' removed, so
            // "…/qrcode?" and "…/qrcode" both give "…/qrcode?p=…".
            urlQrCode = qrCodeData.Url + "?p=" + urlQrCode;

            //Adicionando a url completa no tag qrCode
            xmldocDfe.Elements().ElementAt(0).AddAfterSelf(new XElement(XmlHelper.GetXName("infNFeSupl", NamespaceXml)));

            xmldocDfe.Elements().ElementAt(1).Add(new XElement(XmlHelper.GetXName("qrCode", NamespaceXml),
                                                               new XCData(urlQrCode)));

            xmldocDfe.Descendants(XmlHelper.GetXName("qrCode", NamespaceXml)).Attributes("xmlns").Remove();

            //Adicionando urlChave
            xmldocDfe.Elements().ElementAt(1).Add(new XElement(XmlHelper.GetXName("urlChave", NamespaceXml), qrCodeData.UrlChave));

            xmldocDfe.Descendants(XmlHelper.GetXName("urlChave", NamespaceXml)).Attributes("xmlns").Remove();

            // Loading into XmlDocument with PreserveWhitespace off removes the indentation that
            // XElement.ToString adds, so the returned XML has no inserted whitespace.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = false };
            doc.LoadXml(xmldocDfe.ToString());

            return doc.OuterXml;
        }

        #region Versão 2 de GetUrlQrCode

        /// <summary>
        /// Gera uma URL necessária para montar o QRCode da NFC-e.
        /// Obs.: O CSC (Código de Segurança do Contribuinte) DEVE ser fornecido pelo Fisco (através de consulta ao site).
        /// Obs.2: Este método implementa a versão 2 de geração de QrCode
        /// 
        /// * IMPORTANTE: A variável digVal sempre deve ser preenchida com os mesmos caracteres presentes na tag DigestValue.
        /// </summary>
        /// <param name="chaveNfCe"></param>
        /// <param name="versaoQrCode"></param>
        /// <param name="sAmbiente"></param>
        /// <param name="codigoDest"></param>
        /// <param name="dataEmissao"></param>
        /// <param name="valorNf"></param>
        /// <param name="valorIcms"></param>
        /// <param name="digVal"></param>
        /// <param name="IdentificadorCsc"></param>
        /// <param name="CodigoCsc"></param>
        /// <returns></returns>
        private static string GetUrlQrCode(string chaveNfCe, string versaoQrCode, string sAmbiente, string codigoDest, string dataEmissao, string valorNf, string valorIcms, string digVal, string IdentificadorCsc, string CodigoCsc)
        {
            // Parameters of the version-2 URL. The order is fixed because cHashQRCode is the SHA-1
            // of everything before it with CodigoCsc appended.
            StringBuilder sbRetorno = new StringBuilder();
            sbRetorno.Append("chNFe=" + chaveNfCe);
            sbRetorno.Append("&nVersao=" + versaoQrCode);
            sbRetorno.Append("&tpAmb=" + sAmbiente);

            if (!string.IsNullOrEmpty(codigoDest))
            {
                sbRetorno.Append("&cDest=" + codigoDest);
            }

            sbRetorno.Append("&dhEmi=" + QrCodeHelper.ConvertStringToHex(dataEmissao, Encoding.UTF8));//data emissão -> UTILIZAR TIMEZONE -> CONVERTIDO PARA HEXADECIMAL
            sbRetorno.Append("&vNF=" + valorNf); //VALOR TOTAL DA NFCE 
            sbRetorno.Append("&vICMS=" + valorIcms);
            sbRetorno.Append("&digVal=" + QrCodeHelper.ConvertStringToHex(digVal, Encoding.UTF8));//Pega do XML assinado (conject DigestInfo) -> CONVERTIDO PARA HEXADECIMAL
            // The CSC id is zero-padded to 6 digits, so "1" becomes "000001". A non-numeric id
            // throws FormatException.
            sbRetorno.Append("&cIdToken=" + int.Parse(IdentificadorCsc).ToString("000000"));
            sbRetorno.Append("&cHashQRCode=" + QrCodeHelper.Sha1Hash(sbRetorno?.ToString() + CodigoCsc));
            return sbRetorno.ToString();
        }

        #endregion

        #region Versão 1 de GetUrlQrCode

        /// <summary>
        /// A URL de acesso ao consumidor via consulta por QR Code deve estar presente na DANFE NFC-e encaminhada ao consumidor final, por meio de mídia
        /// impressa ou eletrônica. A URL será utilizada pelo consumidor para visualizar em ambiente web a NFC-e SOMENTE para conferência
        /// ou obtenção da DANFE NFC-e.
        /// </summary>
        /// <param name="chave_acesso"></param>
        /// <param name="versao_qrcode"></param>
        /// <param name="tipo_ambiente"></param>
        /// <param name="IdentificadorCsc"></param>
        /// <param name="CodigoCsc"></param>
        /// <returns></returns>
        private string GetUrlQrCode(string chave_acesso, string versao_qrcode, string tipo_ambiente, string IdentificadorCsc, string CodigoCsc)
        {
            // With key K, version 2, environment 1 and CSC id 1, p becomes "K|2|1|1|" followed by
            // SHA1("K|2|1|1" + CSC) in uppercase hex.
            string p = chave_acesso + '|' + versao_qrcode + '|' + tipo_ambiente + '|' + IdentificadorCsc;
            p = p + "|" + QrCodeHelper.Sha1Hash(p + CodigoCsc);
            return p;
        }

        /// <summary>
        /// Gera uma URL necessária para montar o QRCode da NFC-e. O CSC (Código de Segurança do Contribuinte) DEVE ser fornecido pelo Fisco (através de consulta ao site)
        /// Obs.: Este método implementa a versão 2 de geração de QrCode
        /// </summary>
        /// <param name="chave_acesso"></param>
        /// <param name="versao_qrcode"></param>
        /// <param name="tipo_ambiente"></param>
        /// <param name="dia_data_emissao"></param>
        /// <param name="valor_total_nfce"></param>
        /// <param name="digval"></param>
        /// <param name="IdentificadorCsc"></param>
        /// <param name="CodigoCsc"></param>
        /// <returns></returns>
        private string GetUrlQrCode(string chave_acesso, string versao_qrcode, string tipo_ambiente, string dia_data_emissao, string valor_total_nfce, string digval, string IdentificadorCsc, string CodigoCsc)
        {
            // DigestValue goes into p in hex. For example, base64 "AB=" becomes "41423d".
            string digHex = QrCodeHelper.ConvertStringToHex(digval, Encoding.UTF8);
            string p = chave_acesso + '|' + versao_qrcode + '|' + tipo_ambiente;
            p += '|' + dia_data_emissao + '|' + valor_total_nfce + '|' + digHex + '|' + IdentificadorCsc;
            p = p + "|" + QrCodeHelper.Sha1Hash(p + CodigoCsc);
            return p;
        }

        /// <summary>
        /// A URL de acesso ao consumidor via consulta por QR Code deve estar presente na DANFE NFC-e encaminhada ao consumidor final, por meio de mídia
        /// impressa ou eletrônica. A URL será utilizada pelo consumidor para visualizar em ambiente web a NFC-e SOMENTE para conferência
        /// ou obtenção da DANFE NFC-e.
        /// </summary>
        /// <param name="chave_acesso"></param>
        /// <param name="tipo_ambiente"></param>
        /// <returns></returns>
        private string GetUrlQrCodev3(string chave_acesso, string tipo_ambiente)
        {
            return chave_acesso + '|' + "3" + '|' + tipo_ambiente;
        }

        /// <summary>
        /// A URL de acesso ao consumidor via consulta por QR Code deve estar presente na DANFE NFC-e encaminhada ao consumidor final, por meio de mídia
        /// impressa ou eletrônica. A URL será utilizada pelo consumidor para visualizar em ambiente web a NFC-e SOMENTE para conferência
        /// ou obtenção da DANFE NFC-e.
        /// </summary>
        /// <param name="chave_acesso"></param>
        /// <param name="tipo_ambiente"></param>
        /// <returns></returns>
        private string GetUrlQrCodev3(string chave_acesso, string tipo_ambiente, string dia_data_emissao, string valor_total_nfce, string tp_IdDest, string idDest, string digval)
        {
            string digHex = QrCodeHelper.ConvertStringToHex(digval, Encoding.UTF8);
            // Version 3 signs p with the certificate's RSA key instead of hashing it with the CSC,
            // so Certificate must be set or SignStr throws.
            string p = chave_acesso + '|' + "3" + '|' + tipo_ambiente;
            p += '|' + dia_data_emissao + '|' + valor_total_nfce + '|' + tp_IdDest + '|' + idDest;
            p = p + "|" + QrCodeHelper.SignStr(p, Certificate);
            return p;
        }

        #endregion

        #endregion
    }

   
}
