using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Sistema;
using FenteDex.Helpers.DFe;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using Xunit;

namespace FenteDex.Tests
{
    public class SefazHelperTests
    {
        const string Chave = "35240112345678000190550010000000011000000010";
        const string WsNs = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4";
        static readonly XNamespace Nfe = "http://www.portalfiscal.inf.br/nfe";
        static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";

        /// <summary>Certificado A1 de teste feito pelo openssl, em base64 como a empresa o guarda.</summary>
        static X509Certificate2 Certificado()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dfe-" + Guid.NewGuid().ToString("N"))).FullName;
            OpenSsl($"req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=POSTO-TESTE -keyout {dir}/k.pem -out {dir}/c.pem");
            OpenSsl($"pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -in {dir}/c.pem -inkey {dir}/k.pem -out {dir}/c.pfx -passout pass:1234");
            return Convert.ToBase64String(File.ReadAllBytes(dir + "/c.pfx")).ToX509Certificate2("1234");
        }

        static void OpenSsl(string args)
        {
            using (var p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        static NFe Nota() => new NFe { infNFe = { versao = "4.00", Id = "NFe" + Chave, ide = new ide { cUF = "35", mod = "55", tpEmis = "1", nNF = "1" } } };

        [Fact]
        public void AssinaNFeComCertificadoQueSignedXmlConfere()
        {
            using (var helper = new SefazHelper { Certificate = Certificado() })
            {
                var xml = helper.SignDocument(XmlHelper.DoSerializer(Nota(), helper.NamespaceXml), "infNFe", "NFe");

                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(xml);
                var assinatura = (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
                Assert.Equal("NFe", assinatura.ParentNode.LocalName);
                var signed = new SignedXml(doc);
                signed.LoadXml(assinatura);
                Assert.Equal("#NFe" + Chave, ((Reference)signed.SignedInfo.References[0]).Uri);
                Assert.True(signed.CheckSignature(helper.Certificate, true));

                // Qualquer mudança em infNFe depois de assinada invalida a assinatura.
                doc.GetElementsByTagName("nNF")[0].InnerText = "2";
                signed = new SignedXml(doc);
                signed.LoadXml(assinatura);
                Assert.False(signed.CheckSignature(helper.Certificate, true));
            }
        }

        [Fact]
        public void AssinaturaRecusaSemCertificadoOuTagAusenteOuRepetida()
        {
            using (var helper = new SefazHelper())
            {
                var xml = XmlHelper.DoSerializer(Nota(), helper.NamespaceXml);
                Assert.Throws<X509InvalidException>(() => helper.SignDocument(xml, "infNFe", "NFe"));

                helper.Certificate = Certificado();
                Assert.Throws<DFeInvalidSignTagException>(() => helper.SignDocument(xml, "infInut", "NFe"));
                Assert.Throws<DFeInvalidSignTagException>(() => helper.SignDocument("<lote><infNFe/><infNFe/></lote>", "infNFe", "lote"));
            }
        }

        /// <summary>Em contingência o sign do QR Code do CT-e é a chave assinada com o certificado do emitente (RSA-SHA1, Base64).</summary>
        [Fact]
        public void QrCodeCTeEmContingenciaAssinaAChaveComOCertificado()
        {
            using (var helper = new FenteDex.Helpers.DFe.CTe.SefazHelper { Certificate = Certificado() })
            {
                var url = (string)typeof(FenteDex.Helpers.DFe.CTe.SefazHelper).GetMethod("GetUrlQrCode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, new object[] { Chave, "2", true });
                var sign = Convert.FromBase64String(url.Substring(url.IndexOf("&sign=") + 6));
                Assert.True(((RSA)helper.Certificate.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(Chave), sign, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            }
        }

        /// <summary>
        /// A autorização monta o envelope SOAP 1.2 (cabeçalho nfeCabecMsg, enviNFe com a NF-e assinada)
        /// e o envia à URL do serviço, aqui um ouvinte nesta máquina que devolve um lote processado.
        /// </summary>
        [Fact]
        public void AutorizacaoEnviaEnvelopeSoapComNFeAssinada()
        {
            var porta = ClientTests.PortaLivre();
            var servico = new ServicoSefaz
            {
                Url = $"http://127.0.0.1:{porta}/ws/NFeAutorizacao4.asmx", TargetNS = WsNs, HasHeader = true,
                Estado = "35", Modelo = "55", VersaoLayout = "4.00", SoapAction = WsNs + "/nfeAutorizacaoLote"
            };
            var resposta = $"<soap:Envelope xmlns:soap=\"{Soap}\"><soap:Body><nfeResultMsg xmlns=\"{WsNs}\">" +
                $"<retEnviNFe versao=\"4.00\" xmlns=\"{Nfe}\"><tpAmb>2</tpAmb><cStat>104</cStat><xMotivo>Lote processado</xMotivo><cUF>35</cUF>" +
                $"<protNFe versao=\"4.00\"><infProt><tpAmb>2</tpAmb><chNFe>{Chave}</chNFe><dhRecbto>2024-01-10T10:00:00-03:00</dhRecbto>" +
                "<nProt>135240000000001</nProt><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe>" +
                "</retEnviNFe></nfeResultMsg></soap:Body></soap:Envelope>";

            string recebido = null, tipo = null;
            using (var ouvinte = new HttpListener())
            {
                ouvinte.Prefixes.Add($"http://127.0.0.1:{porta}/ws/");
                ouvinte.Start();
                var sefaz = Task.Run(() =>
                {
                    var ctx = ouvinte.GetContext();
                    using (var leitor = new StreamReader(ctx.Request.InputStream)) recebido = leitor.ReadToEnd();
                    tipo = ctx.Request.ContentType;
                    var bytes = Encoding.UTF8.GetBytes(resposta);
                    ctx.Response.ContentType = "application/soap+xml; charset=utf-8";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                });

                using (var helper = new SefazHelper { Certificate = Certificado() })
                {
                    var retorno = helper.Autorizacao(Nota(), servico, true, null);
                    sefaz.Wait();

                    Assert.Equal("104", retorno.cStat);
                    Assert.Equal("135240000000001", retorno.protNFe.infProt.nProt);
                    Assert.Contains("<Signature", retorno.XmlEnviado);
                }
            }

            Assert.StartsWith("application/soap+xml", tipo);
            var envelope = XElement.Parse(recebido);
            Assert.Equal(Soap + "Envelope", envelope.Name);
            var cabecalho = envelope.Element(Soap + "Header").Element((XNamespace)WsNs + "nfeCabecMsg");
            Assert.Equal("35", cabecalho.Element((XNamespace)WsNs + "cUF").Value);
            Assert.Equal("4.00", cabecalho.Element((XNamespace)WsNs + "versaoDados").Value);
            var lote = envelope.Element(Soap + "Body").Element((XNamespace)WsNs + "nfeDadosMsg").Element(Nfe + "enviNFe");
            Assert.Equal("4.00", (string)lote.Attribute("versao"));
            Assert.Equal("1", lote.Element(Nfe + "indSinc").Value);
            var nfe = lote.Element(Nfe + "NFe");
            Assert.Equal("NFe" + Chave, (string)nfe.Element(Nfe + "infNFe").Attribute("Id"));
            Assert.NotNull(nfe.Element((XNamespace)SignedXml.XmlDsigNamespaceUrl + "Signature"));
        }

        /// <summary>Uma rejeição da consulta situação chega a quem chamou com o cStat devolvido pela SEFAZ.</summary>
        [Fact]
        public void ConsultaSituacaoRejeitadaMantemOCodigoDaSefaz()
        {
            var porta = ClientTests.PortaLivre();
            const string ns = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4";
            var servico = new ServicoSefaz { Url = $"http://127.0.0.1:{porta}/ws/", TargetNS = ns, Estado = "35", Modelo = "55", VersaoLayout = "4.00", SoapAction = ns + "/nfeConsultaNF" };
            var resposta = Encoding.UTF8.GetBytes($"<soap:Envelope xmlns:soap=\"{Soap}\"><soap:Body><nfeResultMsg xmlns=\"{ns}\">" +
                $"<retConsSitNFe versao=\"4.00\" xmlns=\"{Nfe}\"><cStat>226</cStat><xMotivo>Rejeicao: Codigo da UF diverge</xMotivo></retConsSitNFe></nfeResultMsg></soap:Body></soap:Envelope>");
            using (var ouvinte = new HttpListener())
            {
                ouvinte.Prefixes.Add(servico.Url);
                ouvinte.Start();
                var sefaz = Task.Run(() =>
                {
                    var ctx = ouvinte.GetContext();
                    ctx.Request.InputStream.CopyTo(Stream.Null);
                    ctx.Response.ContentType = "application/soap+xml; charset=utf-8";
                    ctx.Response.OutputStream.Write(resposta, 0, resposta.Length);
                    ctx.Response.Close();
                });
                using (var helper = new SefazHelper { Certificate = Certificado() })
                {
                    var erro = Assert.Throws<DFeRejeicaoException>(() => helper.ConsultaSituacao(new consSitNFe { Versao = "4.00", tpAmb = "2", xServ = "CONSULTAR", chNFe = Chave }, servico));
                    sefaz.Wait();
                    Assert.Equal("226", erro.cStat);
                }
            }
        }

        /// <summary>Regras do retorno síncrono: o status do protocolo decide entre aceitar, contingência, denegação e rejeição.</summary>
        [Theory]
        [InlineData(100, "55", null)]
        [InlineData(225, "65", typeof(ContingenciaOffLineException))]
        [InlineData(225, "55", typeof(DFeRejeicaoException))]
        [InlineData(301, "55", typeof(UsoDenegadoException))]
        public void RetornoDaAutorizacaoSincrona(int cStatProtocolo, string modelo, Type erro)
        {
            var utils = new UtilsHelper();
            var resposta = new object();
            Func<object> valida = () => utils.ValidateXml_Autorizacao(resposta, 104, "Lote processado", "<NFe/>", "<ret/>", cStatProtocolo, "motivo", true, modelo);
            if (erro == null)
                Assert.Same(resposta, valida());
            else
                Assert.IsType(erro, Record.Exception(valida));
        }

        /// <summary>Na consulta do recibo, 301 é uso denegado como na autorização, não uma rejeição comum.</summary>
        [Fact]
        public void RetornoDaConsultaDoReciboComUsoDenegado()
        {
            var erro = Record.Exception(() => new UtilsHelper().ValidateXml_RetornoAutorizacao(new object(), 301, "Uso Denegado", "<ret/>"));
            Assert.IsType<UsoDenegadoException>(erro);
        }

        /// <summary>O nfeProc montado guarda a NF-e assinada e o protocolo como vieram, sem espaços de indentação.</summary>
        [Fact]
        public void CriaProcessoNaoIndentaOXmlAssinado()
        {
            var nfe = $"<NFe xmlns=\"{Nfe}\"><infNFe Id=\"NFe{Chave}\"><ide><cUF>35</cUF></ide></infNFe></NFe>";
            var retorno = $"<retEnviNFe xmlns=\"{Nfe}\"><protNFe versao=\"4.00\"><infProt><cStat>100</cStat></infProt></protNFe></retEnviNFe>";

            var proc = new SefazHelper().CriaProcesso(nfe, retorno, "4.00");

            Assert.Contains($"<infNFe Id=\"NFe{Chave}\"><ide><cUF>35</cUF></ide></infNFe>", proc);
            Assert.Contains("<infProt><cStat>100</cStat></infProt>", proc);

            var cte = "<CTe xmlns=\"http://www.portalfiscal.inf.br/cte\"><infCte Id=\"CTe1\"><ide><cUF>35</cUF></ide></infCte></CTe>";
            Assert.Contains("<infCte Id=\"CTe1\"><ide><cUF>35</cUF></ide></infCte>", new FenteDex.Helpers.DFe.CTe.SefazHelper().CriaProcesso(cte, null, "4.00"));
        }
    }
}
