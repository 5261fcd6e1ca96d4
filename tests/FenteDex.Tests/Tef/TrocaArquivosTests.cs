using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using FenteDex.Helpers.Tef.DataObjects;
using FenteDex.Helpers.Tef.View;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Helpers.TEF.Enums;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// The IntPos file exchange (TrocaArquivos) against the stand-in manager in stubs/Tef.
    /// </summary>
    public class TrocaArquivosTests : IDisposable
    {
        readonly string pasta = Path.Combine(Path.GetTempPath(), "intpos-" + Guid.NewGuid().ToString("N"));
        string Req => Path.Combine(pasta, "Req");
        string Resp => Path.Combine(pasta, "Resp");
        string Gerenciador => Path.Combine(pasta, "GerenciadorPadrao.exe");

        public TrocaArquivosTests()
        {
            // A Brazilian machine: the files carry decimals with ','.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            Directory.CreateDirectory(Req);
            Directory.CreateDirectory(Resp);
        }

        public void Dispose() => Directory.Delete(pasta, true);

        /// <summary>The stand-in TEF manager of stubs/Tef, answering in <paramref name="resp"/> what arrives in <paramref name="req"/>.</summary>
        internal static Process GerenciadorPadrao(string req, string resp, string status)
        {
            var script = Path.Combine(TestPaths.Root, "stubs", "Tef", "gerenciador_padrao.py");
            return Process.Start(new ProcessStartInfo("python3", $"\"{script}\" \"{req}\" \"{resp}\" {status}") { UseShellExecute = false });
        }

        TefData Venda(string status)
        {
            using (var gp = GerenciadorPadrao(Req, Resp, status))
            {
                try
                {
                    var tef = TipoComunicacao.TrocaArquivosDedicado.Factory(Req, Resp, Gerenciador, new FiservData.Proxy_Setting());
                    var data = new TefData
                    {
                        TipoComunicacao = TipoComunicacao.TrocaArquivosDedicado,
                        CartaoTipo = "CDT",
                        IdNumeroDocumento = "4321",
                        ValorTransacionado = 12.5
                    };
                    Assert.True(tef.Venda(ref data));
                    return data;
                }
                finally { gp.Kill(); }
            }
        }

        [Fact]
        public void Venda_Aprovada_LeARespostaEConfirma()
        {
            var data = Venda("0");

            // The confirmation (CNF) was answered too, or Venda would have thrown.
            Assert.Equal("0", data.oRetorno._009_StatusTransacao);
            Assert.Equal("VISA", data.NomeCartao);
            Assert.Equal(12.5, data.ValorTransacionado);
            Assert.Equal(data.oRetorno._012_NSU, data.Nsu);
            Assert.False(string.IsNullOrEmpty(data.Aut));
            Assert.Equal("TRANSACAO APROVADA", data.MessageUser);
            Assert.Contains("VALOR: R$ 12,50", data.Retorno);
            Assert.Equal(DateTime.Today, data.DataHora?.Date);
        }

        [Fact]
        public void Venda_Negada_DevolveOTextoDoOperadorComoErro()
        {
            var data = Venda("5");

            Assert.Equal("5", data.oRetorno._009_StatusTransacao);
            Assert.Equal("TRANSACAO NEGADA", data.MessageError);
            Assert.Null(data.MessageUser);
        }

        [Fact]
        public void Write_GravaUmaLinhaPorCampoNoFormatoDoGerenciador()
        {
            var pedido = TipoOperacao.Transacao.Data;
            pedido._001_Identificacao = "100";
            pedido._003_ValorTotal = 1234.5;
            pedido._507_HabilitaBotaoCombustivel = true;
            pedido._515_Produto_EAN = new List<string> { "7890000000001", "7890000000002" };

            new IntPos(Req, Resp, Gerenciador, false) { ObjFile = pedido }.Write(TipoPath.Req);

            // Null fields and empty lists are left out; lists are numbered from 001.
            Assert.Equal(new[]
            {
                "000-000 = CRT", "001-000 = 100", "003-000 = 1234,50", "507-001 = 1",
                "515-001 = 7890000000001", "515-002 = 7890000000002", "999-999 = 0"
            }, File.ReadAllLines(Path.Combine(Req, "IntPos.001")));
        }

        [Fact]
        public void WaitAsync_LeOsCamposDaResposta()
        {
            File.WriteAllLines(Path.Combine(Resp, "IntPos.001"), new[]
            {
                "000-000 = CRT", "001-000 = 100", "003-000 = 1250", "009-000 = 0", "010-003 = 00002",
                "018-000 = 3", "029-001 = \"LINHA 1\"", "029-002 = \"LINHA 2\"", "050-000 = 1,5", "999-999 = 0"
            });

            var resposta = new IntPos(Req, Resp, Gerenciador, false).WaitAsync(TipoPath.Resp);

            Assert.Equal(TipoOperacao.Transacao, resposta._000_Header);
            // A value without a separator carries two implied decimals.
            Assert.Equal(12.5, resposta._003_ValorTotal);
            Assert.Equal(1.5, resposta._050_ValorTaxa);
            Assert.Equal("00002", resposta._010_003_CodigoBandeira);
            Assert.Equal(3, resposta._018_QuantidadeParcelas);
            // Receipt lines keep the space after '=' and lose the quotes.
            Assert.Equal(new[] { " LINHA 1", " LINHA 2" }, resposta._029_ComprovanteCompleto);
        }

        /// <summary>The stand-in SiTef library of stubs/Tef, built beside the test's files.</summary>
        string SiTefStandIn()
        {
            var dll = Path.Combine(pasta, "TEF_DLL.dll");
            var fonte = Path.Combine(TestPaths.Root, "stubs", "Tef", "clisitef.c");
            using (var gcc = Process.Start(new ProcessStartInfo("gcc", $"-shared -fPIC -o \"{dll}\" \"{fonte}\"") { UseShellExecute = false }))
                gcc.WaitForExit();
            return dll;
        }

        [Fact]
        public void Fiserv_VendaDeMilReais_EnviaOValorSemSeparadorDeMilhar()
        {
            var dll = SiTefStandIn();
            using (var view = new ViewFiserv(new FiservData.Proxy_Setting(), TipoOperacao.Transacao.Data))
            {
                var tef = Activator.CreateInstance(typeof(ViewFiserv).Assembly.GetType("FenteDex.Helpers.Tef.View.Tef_StdCall"), dll, false);
                typeof(ViewFiserv).GetField("mTefLibrary", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, tef);
                typeof(ViewFiserv).GetMethod("FazerRequisicao", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view, new object[] { 0, TipoOperacao.Transacao, 1234.5, "1", "", "" });

                // The stand-in prints the amount it was given on the receipt (field 121), its sixth step.
                var passo = new FiservData.Proxy_Tef();
                for (var i = 0; i < 6; i++)
                {
                    passo.ValorBuffer = new byte[20000];
                    tef.GetType().GetMethod("ContinuaFuncaoSiTefInterativo").Invoke(tef, new object[] { passo });
                }
                Assert.Equal(121, passo.TipoCampo);
                Assert.Contains("VALOR: R$ 1234,50", passo.Mensagem);
            }
        }

        [Fact]
        public void Fiserv_ObtemInformacoesPinPad_DevolveOQueABibliotecaEscreve()
        {
            var dll = SiTefStandIn();
            var tef = Activator.CreateInstance(typeof(ViewFiserv).Assembly.GetType("FenteDex.Helpers.Tef.View.Tef_StdCall"), dll, false);
            var argumentos = new object[] { new string(' ', 161) };
            tef.GetType().GetMethod("ObtemInformacoesPinPad").Invoke(tef, argumentos);
            Assert.StartsWith("STAND-IN PINPAD", (string)argumentos[0]);
        }
    }
}
