using System;
using System.IO;
using System.IO.Pipelines;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.BaseModels.MessageQueue.Proxys;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Library.Otp;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using OtpNet;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// Rules of FenteDex.Library that the server, the client and the services rest on.
    /// </summary>
    public class LibraryRulesTests
    {
        [Fact]
        public void OtpAuth_AcceptsTheAuthenticatorCodeOfTheSetupKeyOnly()
        {
            var setup = OtpAuth.GenerateKeysTwoFactor("maria");
            var code = new Totp(Base32Encoding.ToBytes(setup.SetupCode)).ComputeTotp();

            Assert.True(OtpAuth.TwoFactorAuthenticate(code, "maria"));
            Assert.Throws<Exception>(() => OtpAuth.TwoFactorAuthenticate(code, "joao"));
        }

        [Fact]
        public void CompressToBase64_RoundTripsAndKeepsTheLengthPrefix()
        {
            var texto = "<NFe>ação ç ü " + new string('x', 5000) + "</NFe>";
            var comprimido = texto.CompressToBase64();

            Assert.Equal(texto, comprimido.DecompressFromBase64());
            Assert.Equal(System.Text.Encoding.UTF8.GetByteCount(texto), BitConverter.ToInt32(Convert.FromBase64String(comprimido), 0));
        }

        [Fact]
        public void Secrets_EncryptAndPasswordHash()
        {
            var cifrado = "segredo-pix".Encrypt();
            Assert.NotEqual("segredo-pix", cifrado);
            Assert.Equal("segredo-pix", cifrado.Decrypt());

            var hash = "1234".CreatePasswordHash();
            Assert.True("1234".VerifyPassword(hash));
            Assert.False("4321".VerifyPassword(hash));
            Assert.False("1234".VerifyPassword("texto qualquer"));
        }

        [Fact]
        public void SupportPassport_IsTheOneOfTheClientsDay()
        {
            var senha = Security.GetSupportPassport("2026-03-10T08:00:00");

            Assert.True(senha.CompareSupportPassport("2026-03-10T23:59:00"));
            Assert.False(senha.CompareSupportPassport("2026-03-11T00:00:00"));
            Assert.False(Security.EncoderKey("12345678000195", "NULO") == "NULO");
        }

        [Fact]
        public void TryGetValue_ConvertsHeadersAndGivesDefaultWhenMissingOrInvalid()
        {
            var request = new HttpRequestMessage();
            request.Headers.Add("EmpresaId", "3f2504e0-4f89-11d3-9a0c-0305e82c3301");
            request.Headers.Add("DataMovimento", "2026-03-10T08:30:00");
            request.Headers.Add("PDVId", "x");
            request.Headers.Add("Authorization", "Bearer abc.def");

            Assert.Equal(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), request.Headers.TryGetValue<Guid>("EmpresaId"));
            Assert.Equal(new DateTime(2026, 3, 10, 8, 30, 0), request.Headers.TryGetValue<DateTime>("DataMovimento"));
            Assert.Equal(0, request.Headers.TryGetValue<int>("PDVId"));
            Assert.Null(request.Headers.TryGetValue<int?>("CaixaId"));
            Assert.True(request.TryRetrieveToken(out string token));
            Assert.Equal("abc.def", token);
        }

        [Fact]
        public void Documentos_CheckDigitsAndMasks()
        {
            Assert.True("529.982.247-25".IsCpf());
            Assert.False("529.982.247-24".IsCpf());
            Assert.True("11.222.333/0001-81".IsCnpj());
            Assert.False("11222333000180".IsCnpj());
            Assert.Equal("11.222.333/0001-81", "11222333000181".ToCNPJorCPF());
            Assert.Equal("529.982.247-25", "52998224725".ToCNPJorCPF());

            var chave = "43240511222333000181650010000001231000004567".GetDataFromChaveDFe();
            Assert.Equal("43", chave.UF);
            Assert.Equal("11222333000181", chave.CodigoEmitente);
            Assert.Equal("65", chave.Modelo);
            Assert.Equal("000000123", chave.NumeroNF);
            Assert.Equal("1", chave.TipoEmissao);
        }

        [Fact]
        public void Truncate_CutsTheDecimalsOfValuesInTheMillions()
        {
            Assert.Equal(5000000.123m, 5000000.1239m.Truncate(3));
            Assert.Equal(25000000.99m, 25000000.999m.Truncate(2));
        }

        [Fact]
        public void ToNextBusinessDay_FridayHolidayMovesToMonday()
        {
            Assert.Equal(new DateTime(2024, 11, 18), new DateTime(2024, 11, 15).ToNextBusinessDay(new[] { "15/11" }));
        }

        [Fact]
        public void UpdateHelper_InstaladorComMuitaSaida_Termina()
        {
            var helper = new UpdateHelper(null, Guid.NewGuid(), new AssemblyName("FenteDex.Server") { Version = new Version(1, 0, 0, 100) }, enum_LocalFile.Temp);
            Func<string, object[], object> chamar = (nome, args) => typeof(UpdateHelper).GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, args);
            chamar("File_DataInfoJson_Instalador", new object[] { FenteDex.Library.DataObjects.MQProxys.eUpdateInfo.Server, new UpdateInfoVersion { CaminhoExe = "/bin/sh" }, "" });
            var data = new UpdateData { ProdutoId = Guid.NewGuid(), Version = "1.0.0.200", NameFile = "instalador", CommandLine = "-c \"head -c 300000 /dev/zero; head -c 300000 /dev/zero >&2\"" };

            Assert.True(Task.Run(() => chamar("File_Execute", new object[] { data })).Wait(TimeSpan.FromSeconds(30)));
        }

        [Fact]
        public void UpdateHelper_ServidorSemLista_EsperaAntesDeTentarDeNovo()
        {
            var pedidos = 0;
            var servidor = new System.Net.HttpListener();
            var url = $"http://localhost:{ClientTests.PortaLivre()}/";
            servidor.Prefixes.Add(url);
            servidor.Start();
            Task.Run(() =>
            {
                while (servidor.IsListening)
                {
                    var ctx = servidor.GetContext();
                    System.Threading.Interlocked.Increment(ref pedidos);
                    var corpo = System.Text.Encoding.UTF8.GetBytes("null");
                    ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
                    ctx.Response.Close();
                }
            });
            UpdateCommonsHelper.UrlTsus = url;
            try
            {
                var helper = new UpdateHelper(null, Guid.NewGuid(), new AssemblyName("FenteDex.Server"), enum_LocalFile.Temp);
                // Update loops until the process ends, so the test stops its thread once it has looked.
                var laco = new System.Threading.Thread(() => typeof(UpdateHelper).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, null)) { IsBackground = true };
                laco.Start();
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(3));
                laco.Abort();

                Assert.Equal(1, pedidos);
            }
            finally
            {
                servidor.Close();
                UpdateCommonsHelper.UrlTsus = Environment.GetEnvironmentVariable("FENTEDEX_URLTSUS");
            }
        }

        [Fact]
        public void UpdateHelper_VersaoComRevisaoDeUmDigito_Compara()
        {
            var helper = new UpdateHelper(null, Guid.NewGuid(), new AssemblyName("FenteDex.Server"), enum_LocalFile.Temp);
            Func<string, string, object> aplicavel = (atual, nova) => typeof(UpdateHelper).GetMethod("File_IsVersionApplicable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, new object[] { atual, nova });

            Assert.Equal(true, aplicavel("1.0.0.0", "1.0.1.0"));
            Assert.Equal(false, aplicavel("1.0.1.0", "1.0.1.0"));
            Assert.Equal(false, aplicavel("1.0.1.5", "1.0.0.190"));
        }

        [Fact]
        public void UpdateHelper_HubFoiAoArNoSegundoTique_TrataCadaMensagemUmaVez()
        {
            var hub = new HubNaMemoria();
            var builder = new HubConnectionBuilder();
            builder.Services.AddSingleton<IConnectionFactory>(hub);
            builder.Services.AddSingleton<EndPoint>(new IPEndPoint(IPAddress.Loopback, 0));
            var conexao = builder.Build();
            var helper = new UpdateHelper(conexao, Guid.NewGuid(), new AssemblyName("FenteDex.Server"), enum_LocalFile.Temp);
            Func<string, object[], object> chamar = (nome, args) => typeof(UpdateHelper).GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(helper, args);
            var data = new UpdateData { ProdutoId = Guid.NewGuid(), Version = Guid.NewGuid().ToString(), ChunkData = "AA==" };
            chamar("File_CreateChunck", new object[] { data });
            var doCliente = hub.DoCliente.Reader.AsStream();
            Func<string> ler = () => { var msg = new System.Collections.Generic.List<byte>(); int b; while ((b = doCliente.ReadByte()) > 0 && b != 0x1e) msg.Add((byte)b); return System.Text.Encoding.UTF8.GetString(msg.ToArray()); };
            Action<string> escrever = texto => hub.ParaCliente.Writer.WriteAsync(System.Text.Encoding.UTF8.GetBytes(texto + "\u001e")).AsTask().Wait();
            var pedidos = 0;
            var servidor = Task.Run(() =>
            {
                ler();
                escrever("{}");
                for (string mensagem; (mensagem = ler()).Length > 0;)
                {
                    var pedido = System.Text.RegularExpressions.Regex.Match(mensagem, "\"invocationId\":\"([^\"]*)\""); // pings carry none
                    if (pedido.Success)
                    {
                        Interlocked.Increment(ref pedidos);
                        escrever("{\"type\":3,\"invocationId\":\"" + pedido.Groups[1].Value + "\"}");
                    }
                }
            });

            chamar("MQ_Start", new object[] { "sessao", false }); // the hub is still down at this tick
            chamar("MQ_Start", new object[] { "sessao", false });
            Assert.Equal(HubConnectionState.Connected, conexao.State);
            escrever("{\"type\":1,\"target\":\"ObtemChunkServer\",\"arguments\":[" + Newtonsoft.Json.JsonConvert.SerializeObject(data) + "]}");
            Thread.Sleep(TimeSpan.FromSeconds(3));
            conexao.StopAsync().Wait();
            hub.DoCliente.Writer.Complete();
            servidor.Wait(TimeSpan.FromSeconds(5));

            Assert.Equal(1, pedidos);
        }

        private class HubNaMemoria : IConnectionFactory, IDuplexPipe
        {
            public readonly Pipe ParaCliente = new Pipe(), DoCliente = new Pipe();
            private int tentativas;
            public PipeReader Input => ParaCliente.Reader;
            public PipeWriter Output => DoCliente.Writer;

            public ValueTask<ConnectionContext> ConnectAsync(EndPoint endpoint, CancellationToken cancellationToken = default) =>
                ++tentativas == 1 ? throw new IOException("hub fora do ar") : new ValueTask<ConnectionContext>(new DefaultConnectionContext("hub", this, null));
        }
    }
}
