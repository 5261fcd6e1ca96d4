/*
 * Base class for helpers that exchange fiscal documents with SOAP web services, sign them and
 * validate them against embedded XSD schemas. The document kind passed to the constructor drives
 * three derived values: the schema resource folder, the XML namespace of replies, and the header
 * element prefix. PostRequest wraps a body in a SOAP 1.2 envelope and sends it through
 * PostSoapRequest, Request and Response, then deserializes the reply into the requested type. The
 * shared Certificate is attached to every post and WSDL fetch and supplies the signing key.
 * SignDocument throws when no certificate is set, and Dispose releases it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using FenteDex.EFLibrary;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using static FenteDex.Helpers.DFe.Enumeradores;
using static FenteDex.Helpers.SefazExtensions;

namespace FenteDex.Helpers.DFe
{
    public abstract class SOAPHelper : IDisposable
    {
        /// <summary>
        /// Seconds to wait, applied separately to obtaining the request stream and to receiving the
        /// response, so one post can block for about twice this value.
        /// </summary>
        private const int timeOut = 10;

        public UtilsHelper Utils { get; set; } = new UtilsHelper();

        /// <summary>
        /// The document kind is fixed for the object's lifetime, so NamePathSchemas, NamespaceXml
        /// and NameDescription never change after construction.
        /// </summary>
        protected SOAPHelper(SefazTipoDocumentoEnum documento)
        {
            Documento = documento;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the certificate only when called from Dispose(). It then nulls the property, so
        /// a later SignDocument throws X509InvalidException instead of using a disposed key.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Certificate?.Dispose();
                this.Certificate = null;
            }
        }

        private SefazTipoDocumentoEnum Documento { get; }


        /// <summary>
        /// Folder segment of the embedded schema resource name used by GetXmlSchemaSet. NFe and
        /// NFCe share one folder, as do CTe and CTeOs. NFSe and unknown kinds give an empty
        /// segment.
        /// </summary>
        private string NamePathSchemas
        {
            get
            {
                switch (Documento)
                {
                    case SefazTipoDocumentoEnum.NFe:
                    case SefazTipoDocumentoEnum.NFCe:
                        return "DFe";
                    case SefazTipoDocumentoEnum.CTe:
                    case SefazTipoDocumentoEnum.CTeOs:
                        return "CTe";
                    case SefazTipoDocumentoEnum.MDFe:
                        return "MDFe";
                    case SefazTipoDocumentoEnum.NFSe:
                    default:
                        return string.Empty;
                }
            }
        }

        public X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// Namespace in which PostRequest looks for the reply's root element, so replies from
        /// another namespace are not found.
        /// </summary>
        public string NamespaceXml
        {
            get
            {
                switch (Documento)
                {
                    case SefazTipoDocumentoEnum.NFe:
                    case SefazTipoDocumentoEnum.NFCe:
                        return "http://www.portalfiscal.inf.br/nfe";
                    case SefazTipoDocumentoEnum.CTe:
                    case SefazTipoDocumentoEnum.CTeOs:
                        return "http://www.portalfiscal.inf.br/cte";
                    case SefazTipoDocumentoEnum.MDFe:
                        return "http://www.portalfiscal.inf.br/mdfe";
                    case SefazTipoDocumentoEnum.NFSe:
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Lower-case prefix that PostRequest joins with "CabecMsg" to name the SOAP header
        /// element, for example "nfeCabecMsg" for both NFe and NFCe.
        /// </summary>
        public string NameDescription
        {
            get
            {
                switch (Documento)
                {
                    case SefazTipoDocumentoEnum.NFe:
                    case SefazTipoDocumentoEnum.NFCe:
                        return "nfe";
                    case SefazTipoDocumentoEnum.CTe:
                    case SefazTipoDocumentoEnum.CTeOs:
                        return "cte";
                    case SefazTipoDocumentoEnum.MDFe:
                        return "mdfe";
                    case SefazTipoDocumentoEnum.NFSe:
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Turns both errors and warnings into exceptions, so validation stops at the first
        /// finding. Warnings reach this handler only because ValidateSchema sets
        /// ReportValidationWarnings.
        /// </summary>
        private void Xmlsettings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    throw new Exception(e.Message);
                case XmlSeverityType.Warning:
                    throw new Exception(e.Message);
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the request and returns the response text. It returns an empty string when the
        /// request stream could not be obtained in time.
        /// </summary>
        private string PostSoapRequest(string postdata, string url, string soapaction, bool IsConvert = false)
        {
            HttpWebRequest soapRequest = (HttpWebRequest)WebRequest.Create(url);

            if (Request(soapRequest, postdata, soapaction, IsConvert))
            {
                return Response(soapRequest);
            }

            return string.Empty;
        }

        /// <summary>
        /// Encodes the body as UTF-8 without a byte-order mark. ContentLength is fixed from that
        /// byte count before the stream is opened, because the header cannot change once writing
        /// starts.
        /// </summary>
        private bool Request(HttpWebRequest soapRequest, string postdata, string soapaction, bool IsConvert)
        {
            byte[] byteArray = new UTF8Encoding(false).GetBytes(postdata);
            soapRequest.ContentLength = byteArray.Length;
            soapRequest.Method = "POST";
            soapRequest.ClientCertificates.Add(Certificate);

            // The convert path builds the content type through the ComposeContentType extension
            // with the SOAP action. The other path sends SOAP 1.2 when the body mentions "soap12".
            // Envelopes from PostRequest always declare the soap12 prefix, so they go out as
            // application/soap+xml with a SOAPAction header.
            if (IsConvert)
            {
                soapRequest.ComposeContentType("application/soap+xml", Encoding.UTF8, soapaction);
            }
            else
            {
                var hasSoap12 = postdata.Contains("soap12");
                string ContentType = hasSoap12 ? "application/soap+xml" : "text/xml";
                soapRequest.Headers.Add("SOAPAction", soapaction);
                soapRequest.ContentType = ContentType + "; charset=\"utf-8\"";
            }

            IAsyncResult asyncresult = soapRequest.BeginGetRequestStream(null, null);

            // Waits at most timeOut seconds for the request stream. On timeout the request is
            // aborted, freeing its connection, and nothing is sent; PostSoapRequest yields an empty
            // string and PostRequest returns null, so callers cannot tell a timeout from an empty
            // reply.
            if (!asyncresult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeOut)))
            {
                soapRequest.Abort();
                return false;
            }

            using (Stream requestStream = soapRequest.EndGetRequestStream(asyncresult))
            {
                // A StreamWriter defaults to UTF-8 without a byte-order mark, so the characters
                // written here produce the same bytes that ContentLength was computed from.
                if (IsConvert)
                {
                    var m_TransactionStream = new StreamWriter(requestStream);
                    m_TransactionStream.Write(postdata);
                    m_TransactionStream.Close();
                    return true;
                }

                // The plain path writes the bytes already counted for ContentLength; disposing the
                // stream completes the upload.
                requestStream.Write(byteArray, 0, byteArray.Length);
            }

            return true;
        }

        /// <summary>
        /// Waits up to timeOut seconds for the reply. On timeout it aborts the request, then ends
        /// the pending operation and swallows the WebException the abort causes, returning an empty
        /// string. On a non-success HTTP status, EndGetResponse throws a WebException, which
        /// propagates to the caller.
        /// </summary>
        private string Response(HttpWebRequest soapRequest)
        {
            IAsyncResult asyncresult = soapRequest.BeginGetResponse(null, null);

            if (!asyncresult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeOut)))
            {
                soapRequest.Abort();
                try { soapRequest.EndGetResponse(asyncresult)?.Close(); } catch (WebException) { }
                return string.Empty;
            }

            using (HttpWebResponse webResponse = (HttpWebResponse)soapRequest.EndGetResponse(asyncresult))
            {
                using (var responseStream = webResponse.GetResponseStream())
                {
                    // A missing response stream gives an empty string, which PostRequest treats
                    // like a timeout and turns into null.
                    if (responseStream != null)
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetches the WSDL synchronously with the client certificate, with no timeout. "?wsdl" is
        /// appended only when the URL does not already contain "wsdl", so ".../Service.asmx"
        /// becomes ".../Service.asmx?wsdl". The result holds the soapAction of the first soap12
        /// operation, the targetNamespace, whether any soap12 header element exists, and the local
        /// name of the first soap12 body element. The root must declare the soap12 prefix, or the
        /// attribute lookup throws. Non-SOAP services get empty values without a network call.
        /// </summary>
        public (string, string, bool, string) GetWsdlData(string url, bool issoapservice)
        {
            if (issoapservice)
            {
                string urlmount = url.Contains("wsdl") ? url : url + "?wsdl";
                HttpWebRequest wsdlRequest = (HttpWebRequest)WebRequest.Create(urlmount);

                wsdlRequest.ClientCertificates.Add(Certificate);

                using (Stream wsdlResponse = ((HttpWebResponse)wsdlRequest.GetResponse()).GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(wsdlResponse))
                    {
                        XElement Wsdl = XElement.Parse(streamReader.ReadToEnd());
                        var soap = (XNamespace)Wsdl.Attribute(XNamespace.Xmlns + "soap12").Value;
                        var SoapAction = Wsdl.Descendants(soap + "operation").FirstOrDefault();
                        var Body = Wsdl.Descendants(soap + "body") ?? Wsdl.Descendants(soap + "Body");
                        return (SoapAction.Attribute("soapAction").Value, Wsdl.Attribute("targetNamespace").Value, Wsdl.Descendants(soap + "header").Any(), Body.FirstOrDefault().Name.LocalName);
                    }
                }
            }

            return (string.Empty, string.Empty, false, string.Empty);
        }

        /// <summary>
        /// Loads an embedded XSD, adds it under its own targetNamespace, then recursively loads
        /// every include and import and merges them, compiling each set before returning. The file
        /// to load is taken from the element's last attribute, with the extension stripped. For
        /// example, schemaLocation "tiposBasico_v4.00.xsd" loads resource "tiposBasico_v4.00".
        /// </summary>
        public XmlSchemaSet GetXmlSchemaSet(string schemaname, string parentns = null)
        {
            XmlSchemaSet schemaset = new XmlSchemaSet();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // For example, schemaname "nfe_v4.00" with NFe gives
            // "Evnobex.Helpers.DFe.DFe.Schemas.nfe_v4.00.xsd". A missing resource yields a null
            // stream and the StreamReader throws.
            var schemaresource = $"Evnobex.Helpers.DFe.{NamePathSchemas}.Schemas.{schemaname}.xsd";

            using (Stream schemaresponse = assembly.GetManifestResourceStream(schemaresource))
            {
                using (StreamReader m_TransactionStream = new StreamReader(schemaresponse))
                {
                    var content = m_TransactionStream.ReadToEnd();
                    XElement ele = XElement.Parse(content);

                    // A schema that declares no targetNamespace inherits the caller's, so included
                    // schemas without their own namespace are added under the parent's namespace.
                    parentns = ele.Attribute("targetNamespace")?.Value != null ? ele.Attribute("targetNamespace")?.Value : parentns;

                    using (StringReader stringReader = new StringReader(content))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(stringReader))
                        {
                            // The content is parsed twice: once as an XElement to find includes
                            // and imports, and once through an XmlReader for the schema set.
                            schemaset.Add(parentns, xmlReader);
                        }
                    }

                    foreach (var node in ele.Descendants().Where(d => d.Name.LocalName == "include"))
                    {
                        schemaset.Add(GetXmlSchemaSet(Path.GetFileNameWithoutExtension(node.LastAttribute.Value), parentns));
                    }

                    foreach (var node in ele.Descendants().Where(d => d.Name.LocalName == "import"))
                    {
                        schemaset.Add(GetXmlSchemaSet(Path.GetFileNameWithoutExtension(node.LastAttribute.Value), parentns));
                    }
                }
            }

            schemaset.Compile();

            return schemaset;
        }

        /// <summary>
        /// Builds a SOAP 1.2 envelope around requestbody, which must be a single well-formed
        /// element, or Parse throws before anything is sent. The header is added only when the
        /// service requires one. After posting, it deserializes the first descendant whose name
        /// comes from ToNameRootClass(T) in NamespaceXml. It returns null when the reply is empty,
        /// for example after a timeout.
        /// </summary>
        public T PostRequest<T>(string requestbody, FenteDex.BaseModels.Sistema.ServicoSefaz servicedata, bool IsConvertPostData = false) where T : class
        {
            XNamespace soap = "http://www.w3.org/2003/05/soap-envelope";

            var envelope = new XElement(soap + "Envelope",
            new XAttribute(XNamespace.Xmlns + "xsi", @"http://www.w3.org/2001/XMLSchema-instance"),
            new XAttribute(XNamespace.Xmlns + "xsd", @"http://www.w3.org/2001/XMLSchema"),
            new XAttribute(XNamespace.Xmlns + "soap12", @"http://www.w3.org/2003/05/soap-envelope"));

            if (servicedata.HasHeader)
            {
                XNamespace targetns = (XNamespace)servicedata.TargetNS;

                // The header carries the state code and layout version in the service's target
                // namespace, for example under an "nfeCabecMsg" element for NFe.
                envelope.Add(new XElement(soap + "Header",
                new XElement(XName.Get(NameDescription + "CabecMsg", servicedata.TargetNS),
                new XElement(targetns + "cUF", servicedata.Estado),
                new XElement(targetns + "versaoDados", servicedata.VersaoLayout))));
            }

            envelope.Add(new XElement(soap + "Body", XElement.Parse(requestbody)));

            var responseData = string.Empty;

            // DisableFormatting sends the envelope without added indentation or line breaks.
            responseData = this.PostSoapRequest(envelope.ToString(SaveOptions.DisableFormatting), servicedata.Url, servicedata.SoapAction, IsConvertPostData);

            if (!string.IsNullOrEmpty(responseData))
            {
                try
                {
                    XElement content = XElement.Parse(responseData);
                    var NameClass = SefazExtensions.ToNameRootClass(typeof(T));
                    var nodeResult = content.Descendants(XmlHelper.GetXName(NameClass, this.NamespaceXml)).FirstOrDefault();

                    // Thrown so that the catch below converts it, leaving callers with the sent
                    // envelope and raw reply instead of a null result.
                    if (nodeResult == null)
                    {
                        throw new InvalidOperationException("Não foi retornado uma resposta da SEFAZ...");
                    }

                    var resultSefaz = XmlHelper.UnSerializer<T>(nodeResult.ToString());

                    // When T has an XmlRetorno property, the raw XML of the matched node is stored
                    // there by reflection, alongside the deserialized fields.
                    if (resultSefaz.GetType().GetProperties().Any(p => p.Name == "XmlRetorno"))
                    {
                        resultSefaz.GetType().GetProperty("XmlRetorno").SetValue(resultSefaz, nodeResult.ToString());
                    }

                    return resultSefaz;
                }
                catch (InvalidOperationException ex)
                {
                    // This catches both the missing-node case above and any
                    // InvalidOperationException from deserialization. For model "65" with a
                    // retEnviNFe result, it throws ContingenciaOffLineException carrying the
                    // original request body. Every other case becomes WrongTypeResponseSefaz.
                    if (servicedata.Modelo == "65" && typeof(T) == typeof(FenteDex.BaseModels.Leiautes.DFe.Retornos.retEnviNFe))
                    {
                        throw new ContingenciaOffLineException(requestbody);
                    }

                    throw new WrongTypeResponseSefaz(
                        envelope.ToString(SaveOptions.DisableFormatting),
                        responseData,
                        ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Signs the single element named tagAssinada with an enveloped XML-DSig signature, using
        /// an RSA-SHA1 signature and a SHA-1 digest. The signature is appended to the first element
        /// named tagAssinatura and the resulting XML is returned. The reference URI is "#" plus the
        /// element's Id, so Id="NFe1" gives "#NFe1". An element without attributes gives an empty
        /// URI, which refers to the whole document. Any failure during signing, including a missing
        /// tagAssinatura element, is rethrown as DFeSignningTagException.
        /// </summary>
        public string SignDocument(string xml, string tagAssinada, string tagAssinatura)
        {
            if (Certificate == null)
            {
                throw new X509InvalidException();
            }

            // Insignificant whitespace is dropped on load, so the digest covers the compact form
            // and the returned InnerXml matches what was signed.
            XmlDocument doc = new XmlDocument
            {
                PreserveWhitespace = false
            };

            doc.LoadXml(xml);

            if (doc.GetElementsByTagName(tagAssinada).Count == 0)
            {
                throw new DFeInvalidSignTagException("A tag de assinatura " + tagAssinada + " inexiste");
            }

            if (doc.GetElementsByTagName(tagAssinada).Count > 1)
            {
                throw new DFeInvalidSignTagException("A tag de assinatura " + tagAssinada + " não é unica");
            }

            try
            {
                var signedXml = new SignedXml(doc);
                var reference = new Reference();

                // The certificate's private key must be an RSA key to fit the RSA-SHA1 method set
                // next.
                signedXml.SigningKey = this.Certificate.PrivateKey;
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";

                var assinatura = doc.GetElementsByTagName(tagAssinada).Item(0).Attributes;

                if (assinatura.Count > 0)
                {
                    foreach (XmlAttribute _attr in assinatura.Cast<XmlAttribute>().Where(a => a.Name == "Id"))
                    {
                        reference.Uri = "#" + _attr.Value;
                    }
                }
                else
                {
                    reference.Uri = string.Empty;
                }

                // The enveloped transform comes before canonicalization, so the Signature element
                // is removed before the referenced content is digested.
                var env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);

                reference.DigestMethod = "http://www.w3.org/2000/09/xmldsig#sha1";

                var c14 = new XmlDsigC14NTransform();
                reference.AddTransform(c14);

                signedXml.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();
#pragma warning disable SYSLIB0028 // O tipo ou membro é obsoleto
                keyInfo.AddClause(new KeyInfoX509Data(Certificate));
#pragma warning restore SYSLIB0028 // O tipo ou membro é obsoleto
                signedXml.KeyInfo = keyInfo;
                signedXml.ComputeSignature();

                var xmlDigitalSignature = signedXml.GetXml();
                doc.GetElementsByTagName(tagAssinatura)[0].AppendChild(xmlDigitalSignature);
                doc.PreserveWhitespace = false;
                return doc.InnerXml;
            }
            catch (Exception ex)
            {
                throw new DFeSignningTagException("Falha na tentativa de assinar o documento\n" + ex.FullMessageException());
            }
        }

        /// <summary>
        /// Reads the whole document through a validating reader and returns normally only when no
        /// error or warning was reported. Otherwise the handler throws a plain Exception carrying
        /// the message.
        /// </summary>
        public void ValidateSchema(string xml, XmlSchemaSet schemaset)
        {
            StringReader stringReaderValidate = new StringReader(xml);

            XmlReaderSettings xmlsettings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema
            };

            // ProcessInlineSchema also honours schemas embedded in the document, and
            // ReportValidationWarnings routes warnings to the handler, which treats them as
            // failures.
            xmlsettings.ValidationFlags = xmlsettings.ValidationFlags | XmlSchemaValidationFlags.ProcessInlineSchema;
            xmlsettings.ValidationFlags = xmlsettings.ValidationFlags | XmlSchemaValidationFlags.ReportValidationWarnings;
            xmlsettings.ValidationEventHandler += new ValidationEventHandler(Xmlsettings_ValidationEventHandler);
            xmlsettings.Schemas = schemaset;
            // Reading every node is what triggers validation; the reader's content is not
            // otherwise used.
            XmlReader reader = XmlReader.Create(stringReaderValidate, xmlsettings);

            while (reader.Read()) ;
        }
    }
}
