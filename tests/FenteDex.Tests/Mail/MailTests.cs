using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using MimeKit;
using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Helpers.Mail.Helpers;
using FenteDex.Templates.Proxies.Fatura;
using Xunit;

namespace FenteDex.Tests
{
    public class MailTests
    {
        /// <summary>
        /// The two To addresses are split on "; ", with one Cc. The SMTP host is loopback on the
        /// test server's port.
        /// </summary>
        static EnviarEmail Modelo(int porta, params EmailAnexo[] anexos) => new EnviarEmail
        {
            TipoServidorEmail = TipoServidorEmail.Classico,
            Smtp = "127.0.0.1",
            SmtpPorta = porta,
            Remetente = "posto@empresa.com.br",
            Senha = "segredo",
            Destinatario = "joao@cliente.com.br; maria@cliente.com.br",
            CopiaPara = "contabil@cliente.com.br",
            Assunto = "POSTO [ Notificação de emissão de Fatura Nº 77 ]",
            Html = true,
            Mensagem = EmailHtmlHelper.TemplateEmailFatura(new FaturaEmail
            {
                Destinatario = "12 - João", FaturaNumero = "77", ValorFatura = "150,00", EmpresaNome = "POSTO",
                Documentos = new List<FaturaEmailDocumentos> { new FaturaEmailDocumentos { DataHoraEmissao = "01/12/2026", Historico = "Abastecimento", NumeroDoc = "123-1", Valor = "150,00" } }
            }),
            Anexos = anexos.ToList()
        };

        [Fact]
        public void SendMail_Classico_EntregaDestinatariosCopiaAssuntoCorpoEAnexo()
        {
            var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 fatura");
            using (var smtp = new SmtpLocal())
            {
                var retorno = new MailKitService().SendMail(Modelo(smtp.Porta,
                    new EmailAnexo { Filename = "fatura_77.pdf", Base64 = "data:application/pdf;base64," + Convert.ToBase64String(pdf) }));

                Assert.Equal(string.Empty, retorno);
                // AUTH PLAIN carries Base64 of NUL, user, NUL, password. The server offers AUTH
                // only after STARTTLS, so this line also shows the client upgraded first.
                Assert.Equal("AUTH PLAIN " + Convert.ToBase64String(Encoding.UTF8.GetBytes("\0posto@empresa.com.br\0segredo")), smtp.Auth);
                // The envelope holds the To recipients and then the Cc, even though the Cc appears
                // only in the Cc header.
                Assert.Equal(new[] { "joao@cliente.com.br", "maria@cliente.com.br", "contabil@cliente.com.br" }, smtp.Rcpts);
                var msg = MimeMessage.Load(new MemoryStream(smtp.Dados));
                Assert.Equal(new[] { "joao@cliente.com.br", "maria@cliente.com.br" }, msg.To.Mailboxes.Select(a => a.Address));
                Assert.Equal("contabil@cliente.com.br", msg.Cc.Mailboxes.Single().Address);
                Assert.Equal("POSTO [ Notificação de emissão de Fatura Nº 77 ]", msg.Subject);
                Assert.Contains("<td>Abastecimento</td><td>123-1</td>", msg.HtmlBody);
                var anexo = (MimePart)msg.Attachments.Single();
                Assert.Equal("fatura_77.pdf", anexo.FileName);
                var conteudo = new MemoryStream();
                anexo.Content.DecodeTo(conteudo);
                Assert.Equal(pdf, conteudo.ToArray());
            }
        }

        [Fact]
        public void SendMail_AnexoSemNome_FalhaAntesDeConectar()
        {
            // Port 1 has nothing listening, so this message shows the attachment check runs before
            // any connection.
            var ex = Assert.Throws<Exception>(() => new MailKitService().SendMail(Modelo(1, new EmailAnexo { Base64 = "JVBE" })));
            Assert.Equal("Falha no envio (MailKit): Anexo sem nome de arquivo (Filename).", ex.Message);
        }

        /// <summary>
        /// Servidor SMTP de uma conexão em 127.0.0.1, com STARTTLS (certificado próprio) e AUTH:
        /// guarda o que recebe, sem entregar nada.
        /// </summary>
        sealed class SmtpLocal : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port; Porta reads the one chosen.
            /// </summary>
            readonly TcpListener _escuta = new TcpListener(IPAddress.Loopback, 0);
            readonly Task _sessao;
            /// <summary>
            /// The validation callback is process-wide. The previous one is kept so Dispose can
            /// restore it for other tests.
            /// </summary>
            readonly RemoteCertificateValidationCallback _validacao = ServicePointManager.ServerCertificateValidationCallback;
            public int Porta => ((IPEndPoint)_escuta.LocalEndpoint).Port;
            public string Auth;
            public List<string> Rcpts = new List<string>();
            public byte[] Dados;

            public SmtpLocal()
            {
                // Accepts any certificate, so the self-made localhost certificate gets through
                // while this server lives.
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
                _escuta.Start();
                // Atender accepts a single connection, so each instance serves one session.
                _sessao = Task.Run(Atender);
            }

            void Atender()
            {
                // Before STARTTLS, EHLO offers only STARTTLS; after it, only AUTH. The client
                // therefore has to upgrade before it can authenticate.
                using (var cliente = _escuta.AcceptTcpClient())
                {
                    Stream fluxo = cliente.GetStream();
                    var (ler, escrever) = Abrir(fluxo);
                    escrever("220 localhost ESMTP");
                    string linha;
                    while ((linha = ler()) != null)
                    {
                        var comando = linha.Split(' ')[0].ToUpperInvariant();
                        if (comando == "EHLO")
                            escrever(fluxo is SslStream ? "250-localhost\r\n250 AUTH PLAIN LOGIN" : "250-localhost\r\n250 STARTTLS");
                        else if (comando == "STARTTLS")
                        {
                            escrever("220 pronto");
                            // The "220" goes out in clear text, then the TLS handshake runs on the
                            // same socket. Reader and writer are rebuilt on the SslStream because
                            // the old ones are bound to the plain stream.
                            var ssl = new SslStream(fluxo);
                            ssl.AuthenticateAsServer(Certificado());
                            fluxo = ssl;
                            (ler, escrever) = Abrir(fluxo);
                        }
                        else if (comando == "AUTH") { Auth = linha; escrever("235 ok"); }
                        else if (comando == "RCPT") { Rcpts.Add(linha.Substring(linha.IndexOf('<') + 1).TrimEnd('>')); escrever("250 ok"); }
                        else if (comando == "DATA")
                        {
                            escrever("354 envie");
                            var dados = new StringBuilder();
                            // DATA ends at a line holding only ".". Lines the client dot-stuffed
                            // have their leading dot removed, so Dados is the message as sent.
                            while ((linha = ler()) != ".")
                                dados.Append(linha.StartsWith(".") ? linha.Substring(1) : linha).Append("\r\n");
                            Dados = Encoding.UTF8.GetBytes(dados.ToString());
                            escrever("250 ok");
                        }
                        else if (comando == "QUIT") { escrever("221 tchau"); break; }
                        else escrever("250 ok");
                    }
                }
            }

            static (Func<string>, Action<string>) Abrir(Stream fluxo)
            {
                // leaveOpen is true so the stream outlives the reader and writer that are replaced
                // at STARTTLS. UTF-8 without BOM keeps stray bytes out of the session.
                var leitor = new StreamReader(fluxo, new UTF8Encoding(false), false, 1, true);
                // SMTP lines end in CRLF. AutoFlush sends each reply as soon as it is written, or
                // the client would wait forever.
                var escritor = new StreamWriter(fluxo, new UTF8Encoding(false), 1024, true) { NewLine = "\r\n", AutoFlush = true };
                return (leitor.ReadLine, escritor.WriteLine);
            }

            static X509Certificate2 Certificado() => new X509Certificate2(Certificados.Pfx("localhost", "smtp"), "smtp");

            public void Dispose()
            {
                // Lets the session end before the listener stops. If no client ever connected, the
                // wait gives up after 10 s and Stop ends the blocked Accept.
                _sessao.Wait(TimeSpan.FromSeconds(10));
                _escuta.Stop();
                ServicePointManager.ServerCertificateValidationCallback = _validacao;
            }
        }
    }
}
