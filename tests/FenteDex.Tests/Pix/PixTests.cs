using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using FenteDex.Helpers.PixHelper;
using FenteDex.Helpers.PixHelper.Bancos;
using FenteDex.Helpers.PixHelper.Bancos.Cobrancas;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Helpers.PixHelper.Miscellaneous;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Proxies;
using Xunit;

namespace FenteDex.Tests
{
    public class PixTests
    {
        static ProxyParametro Parametro(BancosEnum banco) => new ProxyParametro
        {
            Empresa = new ProxyEmpresa { IdPdv = 5, CNPJ = "12.345.678/0001-90" },
            TechPay = new ObservableCollection<ProxyCarteira>
            {
                new ProxyCarteira
                {
                    eBanco = banco, eOperadora = OperadorasEnum.Pix, ChaveDict = "pix@posto.com.br",
                    Url = "https://pix.banco.test/api/v2", ContaCorrente = new ProxyContasCorrentes { ClientIdPix = "cliente" },
                },
            },
        };

        /// <summary>
        /// A bank on a free local port for the wallet, which is pointed at it with a certificate. It answers two
        /// requests: the token, and the one for which responder (request, body) gives a body.
        /// </summary>
        static HttpListener BancoLocal(ProxyCarteira carteira, Func<HttpListenerRequest, string, string> responder)
        {
            var porta = ClientTests.PortaLivre();
            var banco = new HttpListener();
            banco.Prefixes.Add($"http://localhost:{porta}/");
            banco.Start();
            Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = banco.GetContext();
                    var corpo = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var bytes = Encoding.UTF8.GetBytes(responder(ctx.Request, corpo) ?? "{\"access_token\":\"t0k3n\",\"token_type\":\"Bearer\"}");
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            carteira.Url = $"http://localhost:{porta}/api/v2";
            carteira.UrlOAuth = $"http://localhost:{porta}/token";
            carteira.ContaCorrente.DigitalCertificate = Convert.ToBase64String(Certificados.Pfx("Posto", "1234"));
            carteira.ContaCorrente.DigitalCertificateSenha = "1234";
            return banco;
        }

        [Fact]
        public void CobrancaSicoob_VaiParaCobTxidComCorpoSoDeCampos()
        {
            // Values are formatted in the program's culture (pt-BR).
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            var banco = new BancoSicoob(Parametro(BancosEnum.Sicoob));
            var req = new CriaCobrancaReq
            {
                chave = banco.chaveDict,
                calendario = new Calendario { expiracao = 3600 },
                client_id = "cliente",
                solicitacaoPagador = "Cobrança dos serviços prestados.",
                txtId = "T0051234567800019000130624101530123",
                valor = new Valor { original = 1234.5m.FormatValue(2) },
            };
            Thread.CurrentThread.CurrentCulture = cultura;

            // The URL is built first (WsRequest), then the body object that RestHelper serialises.
            var url = banco.UrlServices<CriaCobrancaReq>(req, new Dictionary<string, string>());
            var body = JObject.Parse(JsonConvert.SerializeObject(property.FormatPropertysFromBodyRaw<CriaCobrancaReq>(req),
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));

            Assert.Equal("https://pix.banco.test/api/v2/cob/T0051234567800019000130624101530123", url);
            Assert.Equal(new[] { "calendario", "chave", "solicitacaoPagador", "valor" }, body.Properties().Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("1234.50", (string)body["valor"]["original"]);
            Assert.Equal(3600, (int)body["calendario"]["expiracao"]);
            Assert.Equal("pix@posto.com.br", (string)body["chave"]);
        }

        [Fact]
        public void Criar_NaCulturaDaApi_EnviaOValorAoBancoELeDeVolta()
        {
            // The bank: a token for the client credentials, then the charge echoed with the amount it received.
            var parametro = Parametro(BancosEnum.Sicoob);
            parametro.Empresa.RazaoSocial = "Auto Posto Boa Viagem";
            parametro.Empresa.Cidade = "Sao Paulo";
            JObject recebido = null;
            var banco = BancoLocal(parametro.TechPay[0], (pedido, corpo) =>
            {
                if (!pedido.Url.AbsolutePath.StartsWith("/api/v2/cob/")) return null;
                recebido = JObject.Parse(corpo);
                return new JObject { ["txid"] = pedido.Url.Segments.Last(), ["location"] = $"localhost:{pedido.Url.Port}/qr/1",
                    ["calendario"] = new JObject { ["criacao"] = "2026-12-13T10:00:00", ["expiracao"] = 3600 }, ["valor"] = recebido["valor"] }.ToString();
            });
            var porta = new Uri(parametro.TechPay[0].Url).Port;

            // FenteDex.Api runs in the culture its Web.config gives.
            var cultura = Thread.CurrentThread.CurrentCulture;
            var web = XDocument.Load(Path.Combine(TestPaths.Root, "FenteDex.Api", "Web.config"));
            Thread.CurrentThread.CurrentCulture = new CultureInfo((string)web.Root.Element("system.web").Element("globalization").Attribute("culture"));
            try
            {
                var cobranca = new Pix(parametro).Criar(12.34m);

                Assert.Equal("12.34", (string)recebido["valor"]["original"]);
                Assert.Equal(12.34m, cobranca.ValorBruto);
                Assert.Equal(StatusEnum.Aguardando, cobranca.eStatus);
                Assert.Contains($"localhost:{porta}/qr/1", cobranca.QrCode);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
                banco.Close();
            }
        }

        [Fact]
        public void Cancelar_DevolucaoDevolvida_MarcaCanceladoComORtrId()
        {
            // The bank: a token, then the refund answered as already done (DEVOLVIDO).
            var parametro = Parametro(BancosEnum.Sicoob);
            var banco = BancoLocal(parametro.TechPay[0], (pedido, corpo) => !pedido.Url.AbsolutePath.Contains("/devolucao/") ? null
                : "{\"id\":\"D1\",\"rtrId\":\"D12345678202612131000abcdefghijk\",\"valor\":\"10.50\",\"status\":\"DEVOLVIDO\","
                    + "\"horario\":{\"solicitacao\":\"2026-12-13T10:00:00Z\",\"liquidacao\":\"2026-12-13T10:00:01Z\"}}");
            var transacao = new ProxyTransacoes
            {
                IDTransacao = "T0051234567800019000130624101530123", TransacaoId = "T0051234567800019000130624101530123",
                NSU = "E0000000020240613", eStatus = StatusEnum.Confirmado, ValorBruto = 10.5m,
            };

            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                var ret = new Pix(parametro).Cancelar(transacao);

                Assert.Equal(StatusEnum.Cancelado, ret.eStatus);
                Assert.Equal("D12345678202612131000abcdefghijk", ret.NSUCancelamento);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
                banco.Close();
            }
        }

        [Fact]
        public void Consulta_SemRespostaDoBanco_TentaOsDoisTxidsEImprimeOComprovante()
        {
            // Caixa has no Pix address yet: its requests fail before any call, like a bank that is down.
            var pix = new Pix(Parametro(BancosEnum.Caixa));
            var transacao = new ProxyTransacoes
            {
                IDTransacao = "130624101530123", NSU = "E0000000020240613", eStatus = StatusEnum.Confirmado,
                eOperadora = OperadorasEnum.Pix, ValorLiquido = 10.5m, Documento = "12345678901", Pagador = "FULANO",
            };

            var ret = pix.Consulta(transacao);

            // Both candidates are tried; the last is the one without the CNPJ: PDV, zeros, the id.
            Assert.Equal("5" + new string('0', 19) + "130624101530123", ret.IDTransacao);
            Assert.StartsWith("[VIA CLIENTE]", ret.ViaCliente);
            Assert.Contains("CPF/CNPJ....: 123.456.789-01", ret.ViaCliente);
            Assert.Contains("[VIA ESTABELECIMENTO]", ret.ViaEstabelecimento);
        }

        [Fact]
        public void ListagemBancos_ListaCadaBancoUmaVez_SoOsLiberadosForaDaCarga()
        {
            var pix = new Pix(Parametro(BancosEnum.Sicoob));

            var todos = pix.ListagemBancos(true);
            var liberados = pix.ListagemBancos(false);

            Assert.Equal(new[] { "1", "33", "104", "237", "341", "748", "756" }, todos.Select(a => a.Value));
            Assert.Equal(new[] { "756 - Sicoob" }, liberados.Select(a => a.Text));
        }

        /// <summary>The bank's side: checks the signing request and answers with a certificate (PEM) for it.</summary>
        static string AssinadoPeloBanco(string csrPem, string cn)
        {
            var csr = (Pkcs10CertificationRequest)new PemReader(new StringReader(csrPem)).ReadObject();
            Assert.True(csr.Verify());
            Assert.Contains("CN=" + cn, csr.GetCertificationRequestInfo().Subject.ToString());
            var ca = GeneratorUtilities.GetKeyPairGenerator("RSA");
            ca.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 2048));
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.One);
            gen.SetIssuerDN(new X509Name("CN=Banco"));
            gen.SetSubjectDN(csr.GetCertificationRequestInfo().Subject);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(csr.GetPublicKey());
            var pem = new StringWriter();
            new PemWriter(pem).WriteObject(gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", ca.GenerateKeyPair().Private)));
            return pem.ToString();
        }

        static void P12ComChave(List<KeyValuePair<string, string>> arquivos, AutomationCertificates certificados, string cn)
        {
            var p12 = new X509Certificate2(Convert.FromBase64String(arquivos.Single(a => a.Key.EndsWith(".p12")).Value), certificados.SenhaPadraoCertificado);
            Assert.True(p12.HasPrivateKey);
            Assert.Contains("CN=" + cn, p12.Subject);
        }

        [Fact]
        public void CertificadoSicredi_ChaveECsr_DepoisP12ComOCertificadoDoBanco()
        {
            var cnpj = Guid.NewGuid().ToString("N");
            try
            {
                var passo1 = new AutomationCertificates(cnpj, 7, new List<KeyValuePair<string, string>>(), BancosEnum.Sicredi)
                    .GenerateCertificate_Step_1_Assistente(BancosEnum.SICRED, "posto@posto.com.br", null, null);

                Assert.Equal(new[] { ".key", ".csr" }, passo1.Select(a => Path.GetExtension(a.Key)));
                var csr = Encoding.UTF8.GetString(Convert.FromBase64String(passo1[1].Value));

                // The bank's certificate comes back as a .pem of the account.
                var recebido = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("banco.pem", AssinadoPeloBanco(csr, "api-pix-beltadex")) };
                var certificados = new AutomationCertificates(cnpj, 7, recebido, BancosEnum.Sicredi);
                P12ComChave(certificados.GenerateCertificate_Step_3_Assistente(BancosEnum.SICRED, null), certificados, "api-pix-beltadex");
            }
            finally
            {
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates", $"ContaId [7] EmpresaId [{cnpj}]"), true);
            }
        }

        [Fact]
        public void CertificadoItau_CsrDoClientIdParaOBanco_DepoisP12()
        {
            var cnpj = Guid.NewGuid().ToString("N");
            try
            {
                var certificados = new AutomationCertificates(cnpj, 8, new List<KeyValuePair<string, string>>(), BancosEnum.Itau);
                var csr = string.Empty;
                certificados.GenerateCertificate_Step_2_Assistente(BancosEnum.ITAU, "RS", "Porto Alegre", ref csr, "client-123");

                // Itaú answers with the client secret before the certificate.
                var resposta = "Secret: s3cr3t\n" + AssinadoPeloBanco(csr, "client-123");
                certificados.GetKeyItau(resposta, out var secret);
                Assert.Equal("s3cr3t", secret);
                P12ComChave(certificados.GenerateCertificate_Step_3_Assistente(BancosEnum.ITAU, resposta), certificados, "client-123");
            }
            finally
            {
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates", $"ContaId [8] EmpresaId [{cnpj}]"), true);
            }
        }

        [Fact]
        public void RestHelper_BancoSemResposta_FalhaESoltaAConexao()
        {
            // The bank takes the connection and never answers.
            var banco = new TcpListener(IPAddress.Loopback, 0);
            banco.Start();
            var aceita = banco.AcceptSocketAsync();
            try
            {
                Assert.ThrowsAny<Exception>(() => new RestHelper(new ProxyParametro()).WsRequest<string, object>(
                    VerbsEnum.Get, ContentTypeWsEnum.ApplicationJson, $"http://127.0.0.1:{((IPEndPoint)banco.LocalEndpoint).Port}/cob"));

                var conexao = aceita.Result;
                conexao.Receive(new byte[65536]);
                Assert.True(conexao.Poll(3000000, SelectMode.SelectRead), "a conexão segue aberta depois do timeout");
            }
            finally
            {
                banco.Stop();
            }
        }
    }
}
