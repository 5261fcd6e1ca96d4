using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Client;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using Newtonsoft.Json;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// FenteDex.Client.exe running under Mono in pt-BR on an Xvfb display of its own (as the README starts it), once for these tests.
    /// It reads its settings on each request, so each test rewrites them.
    /// </summary>
    public class ClienteEmExecucao : IDisposable
    {
        /// <summary>
        /// The test output folder, from which FenteDex.Client.exe is run and under which its Tenant
        /// settings are written.
        /// </summary>
        public string Pasta { get; } = AppDomain.CurrentDomain.BaseDirectory;
        public int Porta { get; } = ClientTests.PortaLivre();
        private readonly Process xvfb, cliente;

        public ClienteEmExecucao()
        {
            // These settings only need to be good enough to start the client. Each test writes its
            // own before use.
            new Settings { CaminhoServidor = "http://localhost", ServicePort = Porta.ToString(), NFeKindPrint = "Normal", NFCeKindPrint = "80mm" }.GravarEm(Pasta);
            // -displayfd 1 makes Xvfb choose a free display and print its number on stdout, and
            // ReadLine waits for it.
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            var display = xvfb.StandardOutput.ReadLine();
            var psi = new ProcessStartInfo("mono", $"\"{Path.Combine(Pasta, "FenteDex.Client.exe")}\"") { UseShellExecute = false, WorkingDirectory = Pasta };
            // DISPLAY needs a ':' before the number Xvfb printed.
            psi.EnvironmentVariables["DISPLAY"] = ":" + display;
            // Amounts asserted below use pt-BR formatting, such as 5,00 and 1.200,00.
            psi.EnvironmentVariables["LANG"] = "pt_BR.UTF-8";
            cliente = Process.Start(psi);
            // Up to 60 tries of at most 2 s each. Only a failed request sleeps 500 ms; a
            // non-success status retries at once.
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) })
                for (int i = 0; i < 60; i++)
                {
                    try { if (http.GetAsync($"http://localhost:{Porta}/client/vendashandler/areyouthere").Result.IsSuccessStatusCode) return; }
                    catch (Exception) { Thread.Sleep(500); }
                }
            // A throwing constructor leaves no instance for anyone to dispose, so both processes
            // are stopped here.
            Dispose();
            throw new Exception("O FenteDex.Client não respondeu.");
        }

        public void Dispose()
        {
            cliente.Kill();
            xvfb.Kill();
        }
    }

    static class SettingsDoCliente
    {
        /// <summary>Writes the settings where the client reads them: &lt;exe folder&gt;/Tenant/FenteDex.Client.settings.</summary>
        public static void GravarEm(this Settings settings, string pasta)
        {
            Directory.CreateDirectory(Path.Combine(pasta, "Tenant"));
            File.WriteAllText(Path.Combine(pasta, "Tenant", "FenteDex.Client.settings"), XmlHelper.DoSerializer(settings, string.Empty));
        }
    }

    /// <summary>
    /// The client's jobs through its running self-host. The central server's answers come from a local
    /// listener, only to the PDV's token; the 80 mm printer and the scale are socat ptys.
    /// </summary>
    public class ClientTests : IClassFixture<ClienteEmExecucao>, IDisposable
    {
        /// <summary>
        /// Code page 28591 (ISO-8859-1) maps each byte 0–255 to the char of the same value, so
        /// printer bytes and strings compare one to one.
        /// </summary>
        private static readonly Encoding Bytes = Encoding.GetEncoding(28591);
        /// <summary>
        /// Maps each route to the JSON body the local listener serves. Lookups ignore case.
        /// </summary>
        private readonly Dictionary<string, string> servidor = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Process> ptys = new List<Process>();
        /// <summary>
        /// A fresh folder per test, deleted with everything in it by Dispose.
        /// </summary>
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
        private readonly Settings settings;
        private readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly Process impressora;

        private static readonly object Empresa = new
        {
            Nome = "Auto Posto Boa Viagem",
            Codigo = "12345678000195",
            Endereco = new { Logradouro = "Avenida Brasil", Numero = "1000", Bairro = "Centro", Cep = "01000000", Cidade = new { Nome = "Sao Paulo", Estado = new { Sigla = "SP" } } }
        };

        public ClientTests(ClienteEmExecucao cliente)
        {
            Directory.CreateDirectory(pasta);
            var portaServidor = PortaLivre();
            listener.Prefixes.Add($"http://localhost:{portaServidor}/");
            listener.Start();
            // Servir runs in the background until Dispose closes the listener.
            Task.Run(Servir);

            settings = new Settings
            {
                CaminhoServidor = $"http://localhost:{portaServidor}",
                ServicePort = cliente.Porta.ToString(),
                NFeKindPrint = "Normal",
                NFCeKindPrint = "80mm",
                Print80mmComType = "Serial",
                Print80mm = Path.Combine(pasta, "impressora"),
                PrintNormal = Path.Combine(pasta, "danfe.pdf"),
                BalancaPorta = Path.Combine(pasta, "balanca"),
                CargaBalanca_Caminho = pasta
            };
            // Rewritten for every test, because the running client reads its settings on each
            // request.
            settings.GravarEm(cliente.Pasta);
            // -u copies one way only, from the pty into the file impresso, which thus holds what
            // the client sent to the printer.
            impressora = Pty("-u", settings.Print80mm, $"CREATE:{Path.Combine(pasta, "impresso")}");
            http.BaseAddress = new Uri($"http://localhost:{cliente.Porta}/client/");
        }

        public void Dispose()
        {
            listener.Close();
            foreach (var p in ptys.Where(p => !p.HasExited)) p.Kill();
            Directory.Delete(pasta, true);
        }

        internal static int PortaLivre()
        {
            // Port 0 lets the system pick a free port, which is released again before the caller
            // binds it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        private async Task Servir()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContextAsync throws once Dispose closes the listener, and that ends the loop.
                try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                var rota = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                // Only this exact bearer token passes; without it every route gets 401 with an
                // empty body. A known route gets 200, an unknown one 404 with an empty body.
                var autorizado = ctx.Request.Headers["Authorization"] == "Bearer token-do-pdv";
                var corpo = autorizado && servidor.TryGetValue(rota, out var r) ? Encoding.UTF8.GetBytes(r) : new byte[0];
                ctx.Response.StatusCode = !autorizado ? 401 : servidor.ContainsKey(rota) ? 200 : 404;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
                ctx.Response.Close();
            }
        }

        private Process Pty(string opcao, string link, string outro)
        {
            var p = Process.Start(new ProcessStartInfo("socat", $"{opcao} pty,link={link},raw,echo=0 \"{outro}\"") { UseShellExecute = false });
            ptys.Add(p);
            // Waits up to 5 s for socat to create the link.
            for (int i = 0; i < 100 && !File.Exists(link); i++) Thread.Sleep(50);
            return p;
        }

        /// <summary>What reached the 80 mm printer, once the client has closed its port.</summary>
        private string Impresso()
        {
            // Waits at most 5 s for socat to exit, but the file is read either way.
            impressora.WaitForExit(5000);
            return Bytes.GetString(File.ReadAllBytes(Path.Combine(pasta, "impresso")));
        }

        private Task<HttpResponseMessage> Enviar(HttpMethod metodo, string rota, HttpContent corpo = null, bool token = true, params (string, string)[] cabecalhos)
        {
            var request = new HttpRequestMessage(metodo, rota) { Content = corpo };
            if (token) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", "token-do-pdv");
            foreach (var (nome, valor) in cabecalhos) request.Headers.Add(nome, valor);
            return http.SendAsync(request);
        }

        [Fact]
        public async Task PrintCheckReceipt_ImprimeOReciboEscPos()
        {
            servidor["/api/documentosvendas/getvendainfo/42"] = JsonConvert.SerializeObject(new
            {
                Codigo = "V42", TransacaoId = "SAI-VND", VendedorNome = "Maria", DataHoraMovimento = DateTime.Now, EmpresaInfo = Empresa,
                Produtos = new[] { new { ProdutoCodigo = "101", ProdutoDescricao = "Gasolina Comum", Quantidade = 40m, UnidadeId = "L", ValorUnitario = 5.89m, TotalBruto = 235.60m, TotalLiquido = 235.60m } },
                Total = new { TotalProdutos = 235.60m }, Pagamentos = (object)null
            });
            servidor["/api/documentosvendas/getpagamentosinfo"] = "[]";

            var resposta = await Enviar(HttpMethod.Post, "VendasHandler/PrintCheckReceipt/42");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var cmd = new EpsonCommands();
            var impresso = Impresso();
            // The output starts with printer initialization and print mode 9. It ends with a
            // partial cut, two feed lines and another initialization.
            Assert.StartsWith(Bytes.GetString(cmd.Initialize().AddBytes(cmd.CharacterCommands.PrintMode(9))), impresso);
            Assert.Contains("AUTO POSTO BOA VIAGEM\n", impresso);
            Assert.Contains("RECIBO DE CAIXA\n", impresso);
            // The code is padded to six digits (101 becomes 000101) and the description is
            // upper-cased.
            Assert.Contains("000101 GASOLINA COMUM", impresso);
            Assert.Contains("*** V42 ***\n", impresso);
            Assert.Contains("*** NAO E DOCUMENTO FISCAL ***", impresso);
            Assert.EndsWith(Bytes.GetString(cmd.PrintCommands.PartialCutAfterFeed(1).AddBytes(cmd.PrintCommands.PrintFeedLines(2)).AddBytes(cmd.Initialize())), impresso);
        }

        [Fact]
        public async Task PrintCheckReceipt_SemToken_RespondeOErroDoClient()
        {
            var resposta = await Enviar(HttpMethod.Post, "VendasHandler/PrintCheckReceipt/42", token: false);

            Assert.Equal(HttpStatusCode.InternalServerError, resposta.StatusCode);
            var erro = JsonConvert.DeserializeAnonymousType(await resposta.Content.ReadAsStringAsync(), new { Message = "" });
            Assert.Equal("Não foi possível obter o token de autênticação", erro.Message);
            // The failing request must print nothing at all.
            Assert.Equal("", Impresso());
        }

        [Fact]
        public async Task GetPeso_DevolveOPesoDaBalanca()
        {
            Pty("", settings.BalancaPorta, $"EXEC:python3 {Path.Combine(TestPaths.Root, "stubs", "BalancaToledo", "toledo.py")} 01.250");

            var resposta = await Enviar(HttpMethod.Get, "BalancaHandler/GetPeso");

            // The weight comes back as a JSON string, quotes included.
            Assert.Equal("\"01.250\"", await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task RequestGenerateLoad_GravaACargaMGV6()
        {
            servidor["/api/produtos/getcargabalancainfo"] = JsonConvert.SerializeObject(new
            {
                TipoArquivo = "MGV6",
                Produtos = new[] { new { CodigoDepartamento = "1", Codigo = "123", PVU = "990", ValidadeDias = 5, Descricao = "PAO FRANCES" } }
            });

            // EmpresaId travels as a request header.
            var resposta = await Enviar(HttpMethod.Post, "BalancaHandler/RequestGenerateLoad", null, true, ("EmpresaId", Guid.NewGuid().ToString()));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var linha = File.ReadAllLines(Path.Combine(pasta, "Itensmgv.txt")).Single();
            // Department 1, code 123, PVU 990 and 5 days of validity appear zero-padded, in that
            // order, ahead of the description. PAO FRANCES (11 chars) plus 14 spaces fills 25
            // columns, followed by 25 more spaces and 88 zeros.
            Assert.Equal("010000123000990005PAO FRANCES" + new string(' ', 14 + 25) + new string('0', 88), linha);
        }

        [Fact]
        public async Task DanfeRequestPrint_ImprimeOPdfDaNFe()
        {
            // Serialized twice: the route answers with a JSON string whose text is itself the JSON
            // string of the compressed XML plus "|1".
            servidor["/api/documentosfiscais/getdocumentoxml"] = JsonConvert.SerializeObject(JsonConvert.SerializeObject(NFe.CompressToBase64() + "|1"));
            servidor["/api/documentosfiscais/geteventos"] = "[]";
            servidor["/api/empresas/getlogoimpressao"] = "null";

            var resposta = await Enviar(HttpMethod.Post, "DanfeHandler/RequestPrint/7");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            // The DANFE is written as a PDF to PrintNormal, and only the %PDF- header is checked.
            Assert.StartsWith("%PDF-", Bytes.GetString(File.ReadAllBytes(settings.PrintNormal)));
        }

        [Fact]
        public async Task PixPrintQrCode_ImprimeOPayloadNoQrCode()
        {
            const string payload = "00020126360014br.gov.bcb.pix0114+5511999990000520400005303986540512.345802BR5913POSTO EXEMPLO6009SAO PAULO62070503***6304A1B2";
            servidor["/api/empresas/getinfo"] = JsonConvert.SerializeObject(Empresa);

            var resposta = await Enviar(HttpMethod.Post, "PixPrinter/PrintQrCode", new StringContent(payload), true,
                ("EmpresaId", Guid.NewGuid().ToString()), ("Valor", "12.34"));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var impresso = Impresso();
            Assert.Contains("Posto: Auto Posto Boa Viagem", impresso);
            // The Valor header is printed as sent, dot included.
            Assert.Contains("Valor: R$ 12.34", impresso);
            // The QR data command for the whole payload must appear byte for byte.
            Assert.Contains(Bytes.GetString(new EpsonCommands().QrCodeCommands.SetData(payload)), impresso);
        }

        [Fact]
        public async Task PixPrintComprovante_CadaViaSaiUmaVez()
        {
            var corpo = new FormUrlEncodedContent(new Dictionary<string, string> { ["texto"] = "PIX RECEBIDO\nVALOR: 12,34", ["venda"] = "V42" });

            var resposta = await Enviar(HttpMethod.Post, "PixPrinter/PrintComprovante", corpo, true, ("Copias", "2"));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var impresso = Impresso();
            // The number of split pieces minus one is the number of occurrences, so two copies
            // give two of each marker.
            Assert.Equal(2, impresso.Split(new[] { "*** VENDA PIX ***" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, impresso.Split(new[] { "--- DETALHES DA VENDA ---" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public async Task PrintCheckReceipt_ComPagamento_ImprimeODescontoDoItem()
        {
            servidor["/api/documentosvendas/getvendainfo/43"] = JsonConvert.SerializeObject(new
            {
                Codigo = "V43", TransacaoId = "SAI-VND", VendedorNome = "Maria", DataHoraMovimento = DateTime.Now, EmpresaInfo = Empresa,
                Produtos = new object[]
                {
                    new { ProdutoCodigo = "101", ProdutoDescricao = "Gasolina Comum", Quantidade = 10m, UnidadeId = "L", ValorUnitario = 5m, TotalBruto = 50m, TotalLiquido = 45m,
                          NegociacoesAD = new[] { new { Operacao = "D", TipoId = "DSC", Valor = 5m, Implicito = false } } },
                    new { ProdutoCodigo = "202", ProdutoDescricao = "Agua Mineral", Quantidade = 1m, UnidadeId = "UN", ValorUnitario = 3m, TotalBruto = 3m, TotalLiquido = 3m, NegociacoesAD = (object)null }
                },
                Total = new { TotalProdutos = 48m }, Pagamentos = new[] { new { DocumentoFinanceiroNome = "DINHEIRO", Valor = 48m } }
            });
            servidor["/api/documentosvendas/getpagamentosinfo"] = "[]";

            var resposta = await Enviar(HttpMethod.Post, "VendasHandler/PrintCheckReceipt/43");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            // The label is right-aligned in 25 columns and the amount in 10, with a comma decimal.
            Assert.Contains($"{"Desconto R$",25}{"5,00",10}\n", Impresso());
        }

        [Fact]
        public async Task PrintTicketFechamentoCaixa_ProdutoSoComPrecoZero_ImprimeODetalhamento()
        {
            var operador = Guid.NewGuid();
            // A product whose PrecoVenda is 0 must still appear in the detail.
            servidor["/api/caixasvendas/get"] = JsonConvert.SerializeObject(new
            {
                Id = 32, PDVCodigo = "02", Turno = 1, EmpresaId = Guid.NewGuid(), SaldoAbertura = 100m, TotalEntradas = 0m, TotalSaidas = 0m,
                Totais = new[] { new { Acao = "E", Descricao = "DINHEIRO", Valor = 0m, OperadorId = operador, OperadorNome = "MARIA" } },
                ProdutosData = new[] { new { Descricao = "BRINDE CHAVEIRO", Combustivel = false, QuantidadeVenda = 2m, PrecoVenda = 0m } }
            });
            servidor["/api/empresas/getinfo"] = JsonConvert.SerializeObject(Empresa);

            var resposta = await Enviar(HttpMethod.Post, "VendasHandler/PrintTicketFechamentoCaixa/cx32?showtotais=true&operadorid=&fecharmovimento=false");

            Assert.Equal("true", await resposta.Content.ReadAsStringAsync());
            Assert.Contains("BRINDE CHAVEIRO", Impresso());
        }

        [Fact]
        public async Task PrintTicketFechamentoCaixa_ImprimeOsTotaisDoCaixa()
        {
            var operador = Guid.NewGuid();
            servidor["/api/caixasvendas/get"] = JsonConvert.SerializeObject(new
            {
                Id = 31, PDVCodigo = "02", Turno = 1, EmpresaId = Guid.NewGuid(), SaldoAbertura = 100m, TotalEntradas = 1500m, TotalSaidas = 300m,
                Totais = new[]
                {
                    new { Acao = "E", Descricao = "DINHEIRO", Valor = 1500m, OperadorId = operador, OperadorNome = "MARIA" },
                    new { Acao = "S", Descricao = "SANGRIA", Valor = 300m, OperadorId = operador, OperadorNome = "MARIA" },
                }
            });
            servidor["/api/empresas/getinfo"] = JsonConvert.SerializeObject(Empresa);

            var resposta = await Enviar(HttpMethod.Post, "VendasHandler/PrintTicketFechamentoCaixa/cx31?showtotais=true&operadorid=&fecharmovimento=false");

            Assert.Equal("true", await resposta.Content.ReadAsStringAsync());
            var impresso = Impresso();
            Assert.Contains("FECHAMENTO DE CAIXA", impresso);
            // 100,00 is SaldoAbertura. 1.200,00 is TotalEntradas − TotalSaidas = 1500 − 300.
            Assert.Contains(" 100,00 ", impresso);
            Assert.Contains(" 1.200,00\n", impresso);
            Assert.Contains("MARIA", impresso);
        }

        [Fact]
        public async Task TefRequestVenda_VendeNoGerenciadorEDevolveOValor()
        {
            var req = Path.Combine(pasta, "Req");
            var resp = Path.Combine(pasta, "Resp");
            Directory.CreateDirectory(req);
            Directory.CreateDirectory(resp);
            servidor["/api/auxiliares/getredetef"] = JsonConvert.SerializeObject(new
            {
                TipoComunicacaoTef = TipoComunicacao.TrocaArquivosDedicado.Value, Caminho_Req = req, Caminho_Resp = resp,
                Caminho_GerenciadorPadrao = Path.Combine(pasta, "GerenciadorPadrao.exe")
            });
            // The stub manager answers through the Req and Resp folders. It is kept in ptys so
            // Dispose kills it.
            ptys.Add(TrocaArquivosTests.GerenciadorPadrao(req, resp, "0"));

            var resposta = await Enviar(HttpMethod.Get, "Tef/RequestVenda", null, true,
                ("CartaoTipo", "CDT"), ("ValorVenda", "50.00"), ("TotalVenda", "50.00"), ("TEFIdRede", "1"), ("TerminalId", "4"));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var venda = JsonConvert.DeserializeAnonymousType(await resposta.Content.ReadAsStringAsync(), new { Valor = 0.0, NomeCartao = "", Retorno = "" });
            Assert.Equal(50.0, venda.Valor);
            Assert.Equal("VISA", venda.NomeCartao);
            Assert.Contains("VALOR: R$ 50,00", venda.Retorno);
        }

        private const string NFe = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<nfeProc versao=""4.00"" xmlns=""http://www.portalfiscal.inf.br/nfe"">
  <NFe>
    <infNFe versao=""4.00"" Id=""NFe35240112345678000195550010000012341000012345"">
      <ide><cUF>35</cUF><cNF>00001234</cNF><natOp>VENDA</natOp><mod>55</mod><serie>1</serie><nNF>1234</nNF>
        <dhEmi>2024-01-15T10:30:00-03:00</dhEmi><tpNF>1</tpNF><idDest>1</idDest><cMunFG>3550308</cMunFG><tpImp>1</tpImp>
        <tpEmis>1</tpEmis><cDV>5</cDV><tpAmb>1</tpAmb><finNFe>1</finNFe><indFinal>1</indFinal><indPres>1</indPres><procEmi>0</procEmi><verProc>1.0</verProc></ide>
      <emit><CNPJ>12345678000195</CNPJ><xNome>AUTO POSTO BOA VIAGEM LTDA</xNome>
        <enderEmit><xLgr>AVENIDA BRASIL</xLgr><nro>1000</nro><xBairro>CENTRO</xBairro><cMun>3550308</cMun><xMun>SAO PAULO</xMun><UF>SP</UF><CEP>01000000</CEP></enderEmit>
        <IE>123456789110</IE><CRT>3</CRT></emit>
      <det nItem=""1""><prod><cProd>101</cProd><cEAN>SEM GTIN</cEAN><xProd>GASOLINA COMUM</xProd><NCM>27101259</NCM><CFOP>5656</CFOP><uCom>L</uCom>
        <qCom>40.0000</qCom><vUnCom>5.8900</vUnCom><vProd>235.60</vProd><cEANTrib>SEM GTIN</cEANTrib><uTrib>L</uTrib><qTrib>40.0000</qTrib><vUnTrib>5.8900</vUnTrib><indTot>1</indTot></prod>
        <imposto><ICMS><ICMS60><orig>0</orig><CST>60</CST></ICMS60></ICMS></imposto></det>
      <total><ICMSTot><vBC>0.00</vBC><vICMS>0.00</vICMS><vProd>235.60</vProd><vDesc>0.00</vDesc><vOutro>0.00</vOutro><vNF>235.60</vNF></ICMSTot></total>
      <transp><modFrete>9</modFrete></transp>
      <pag><detPag><tPag>01</tPag><vPag>235.60</vPag></detPag></pag>
    </infNFe>
  </NFe>
  <protNFe versao=""4.00""><infProt><tpAmb>1</tpAmb><chNFe>35240112345678000195550010000012341000012345</chNFe>
    <dhRecbto>2024-01-15T10:31:00-03:00</dhRecbto><nProt>135240000012345</nProt><cStat>100</cStat><xMotivo>Autorizado o uso da NF-e</xMotivo></infProt></protNFe>
</nfeProc>";
    }
}
