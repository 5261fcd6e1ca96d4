using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using FenteDex.ProgramaFidelidade;
using FenteDex.ProgramaFidelidadeHelpers.Abastece99.Consultas;
using FenteDex.ProgramaFidelidadeHelpers.ClubPetro.Consultas;
using FenteDex.ProgramaFidelidadeHelpers.PostoAki.Consultas;
using Xunit;

namespace FenteDex.Tests
{
    public class FidelidadeTests
    {
        [Fact]
        public void Abastece99_ValidaCodigo_CancelaAutorizacaoAnteriorAssinaCorpoEDevolveDescontos()
        {
            var url = $"http://127.0.0.1:{ClientTests.PortaLivre()}";
            var pedidos = new List<(string Caminho, string Corpo, string Auth)>();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(url + "/");
                http.Start();
                Task.Run(() =>
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var ctx = http.GetContext();
                        pedidos.Add((ctx.Request.Url.AbsolutePath, new StreamReader(ctx.Request.InputStream).ReadToEnd(), ctx.Request.Headers["Authorization"]));
                        var resposta = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath.EndsWith("validateCode")
                            ? "{\"data\":{\"orderId\":\"NOVO\",\"orderItems\":[{\"productCode\":\"GC\",\"discountAmount\":0.5}]}}"
                            : "{\"data\":{}}");
                        ctx.Response.OutputStream.Write(resposta, 0, resposta.Length);
                        ctx.Response.Close();
                    }
                });

                var produtos = new List<ProdutosAD>
                {
                    new ProdutosAD { AuthId = "Abastece99;ANTIGO", ProdutoCodigo = "GC", ProdutoNome = "GASOLINA COMUM", Qtde = 10, ValorUnitario = 6, ValorTotal = 60, funcionarioNome = "Ana" },
                    new ProdutosAD { AuthId = "PostoAki;OUTRO", ProdutoCodigo = "AR", ProdutoNome = "ARLA", Qtde = 1, ValorUnitario = 5, ValorTotal = 5 },
                };
                var descontos = new FidelidadeAbastece99("chave", "segredo", url, "12.345.678/0001-90").ValidaCodigo("cupom10", produtos);

                Assert.Equal(new[] { "/open/rms/order/cancel", "/open/rms/validateCode" }, pedidos.Select(p => p.Caminho));
                Assert.Equal("ANTIGO", (string)JObject.Parse(pedidos[0].Corpo)["orderId"]);
                var validacao = JObject.Parse(pedidos[1].Corpo);
                Assert.Equal("CUPOM10", (string)validacao["discountCode"]);
                Assert.Equal("12345678000190", (string)validacao["gasStationID"]);
                Assert.Equal(65f, (float)validacao["totalOrderAmount"]);

                // The signature covers the body the server receives.
                Assert.StartsWith("DIDI-AUTH-SHA256|", pedidos[1].Auth);
                var auth = JObject.Parse(pedidos[1].Auth.Substring("DIDI-AUTH-SHA256|".Length));
                Assert.Equal("chave", (string)auth["api_key"]);
                var assinado = $"POST\n/open/rms/validateCode\n{auth["timestamp"]}\n{auth["nonce_string"]}\n{pedidos[1].Corpo}\nsegredo\n";
                using (var sha = SHA256.Create())
                    Assert.Equal(string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(assinado)).Select(b => b.ToString("X2"))), (string)auth["signature"]);

                var desconto = Assert.Single(descontos);
                Assert.Equal("Abastece99;NOVO", desconto.AuthId);
                Assert.Equal("GASOLINA COMUM", desconto.ProdutoNome);
                Assert.Equal(-0.5f, desconto.ValorAD);
            }
        }

        /// <summary>Answers the first request with resposta and gives back the body it received.</summary>
        static Task<string> RespondeUmaVez(HttpListener http, string resposta) => Task.Run(() =>
        {
            var ctx = http.GetContext();
            var recebido = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            var bytes = Encoding.UTF8.GetBytes(resposta);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            return recebido;
        });

        [Fact]
        public void PostoAki_ValidaCodigo_UmDescontoPorFormaDePagamentoComOSeuDocumento()
        {
            var url = $"http://127.0.0.1:{ClientTests.PortaLivre()}";
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(url + "/");
                http.Start();
                RespondeUmaVez(http, "[{\"identificadorExternoProduto\":\"GC\",\"valorPorUnidadeDesconto\":0.15,\"chaveAutenticacao\":\"ABC123\",\"formaPagamento\":\"DEBITO;DINHEIRO\"}]");

                var produtos = new List<ProdutosAD> { new ProdutosAD { ProdutoCodigo = "GC", ProdutoNome = "GASOLINA COMUM", Qtde = 10, ValorUnitario = 6, ValorTotal = 60 } };
                var descontos = new FidelidadePostoAki("token", url, "12.345.678/0001-90").ValidaCodigo("cupom10", produtos);

                Assert.Equal(new[] { "TEF", "DH" }, descontos.Select(d => d.DocumentoFinanceiroId));
                Assert.Equal(new[] { "Cartão de débito", "Dinheiro" }, descontos.Select(d => d.DocumentoFinanceiroNome));
                Assert.All(descontos, d => Assert.Equal("PostoAki;ABC123", d.AuthId));
            }
        }

        [Fact]
        public void ClubPetro_Venda_EnviaAChaveDaAutorizacao()
        {
            var url = $"http://127.0.0.1:{ClientTests.PortaLivre()}";
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(url + "/");
                http.Start();
                var corpo = RespondeUmaVez(http, "true");

                Assert.True(new FidelidadeClubPetro("token", url, "12.345.678/0001-90").Venda("ABC123", false, "https://nfce/qr", new List<Pagamentos>()));
                // The same key Cancela sends as tax_code, so a later cancellation finds the sale.
                Assert.Equal("ABC123", (string)JObject.Parse(corpo.Result)["tax_code"]);
            }
        }
    }
}
