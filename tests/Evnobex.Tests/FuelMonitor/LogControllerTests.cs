using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using FenteDex.Library.Helpers;
using Xunit;

namespace Evnobex.Tests
{
    /// <summary>
    /// O host real do FuelMonitor (Program; StartJobService só marca o assembly) com o banco apontado para uma porta fechada desta máquina:
    /// as rotas de log não usam o banco.
    /// </summary>
    public class FuelMonitorHost : WebApplicationFactory<Evnobex.FuelMonitor.Api.StartJobService>
    {
        protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
        {
            // Port 1 on loopback with Connect Timeout=1, so a route that does touch the database
            // fails within about a second instead of waiting.
            builder.UseSetting("ConnectionStrings:DefaultConnection", "Server=127.0.0.1,1;Database=virtuedb-fmr;User Id=sa;Password=x;TrustServerCertificate=True;Connect Timeout=1");
        }

        public async Task<string> Token()
        {
            // The support password is derived from the yyyy-MM-dd date, and that same date is sent
            // alongside it.
            var senha = Security.GetSupportPassport(DateTime.Today.ToString("yyyy-MM-dd"));
            var body = new StringContent($"{{\"Password\":\"{senha}\",\"Date\":\"{DateTime.Today:yyyy-MM-dd}\"}}", Encoding.UTF8, "application/json");
            var resposta = await CreateClient().PostAsync("api/fuelmonitor/logs/authenticate", body);
            // A failed login throws here instead of returning a token, either because the body is
            // not JSON or because it has no token field.
            return JObject.Parse(await resposta.Content.ReadAsStringAsync())["token"].ToString();
        }

        public async Task<HttpResponseMessage> Get(string url, string token)
        {
            var client = CreateClient();
            if (token != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return await client.GetAsync(url);
        }
    }

    public class LogControllerTests : IClassFixture<FuelMonitorHost>
    {
        private readonly FuelMonitorHost _host;

        public LogControllerTests(FuelMonitorHost host) => _host = host;

        [Fact]
        public async Task Token_assinado_com_Jwt_Key_passa_e_adulterado_ou_ausente_e_recusado()
        {
            var token = await _host.Token();
            var partes = token.Split('.');
            // JWT segments are base64url with no padding. '-' and '_' go back to '+' and '/', and
            // the length is padded up to a multiple of 4, e.g. 22 characters become 24.
            var payload = Encoding.UTF8.GetString(Convert.FromBase64String(partes[1].Replace('-', '+').Replace('_', '/').PadRight((partes[1].Length + 3) / 4 * 4, '=')));
            // Swapping "root" for "rooo" keeps the payload length. The signature segment stays the
            // old one, so it no longer matches.
            var adulterado = Convert.ToBase64String(Encoding.UTF8.GetBytes(payload.Replace("\"root\"", "\"rooo\""))).TrimEnd('=').Replace('+', '-').Replace('/', '_');

            Assert.Equal(HttpStatusCode.OK, (await _host.Get("api/fuelmonitor/logs", token)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _host.Get("api/fuelmonitor/logs", $"{partes[0]}.{adulterado}.{partes[2]}")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _host.Get("api/fuelmonitor/logs", null)).StatusCode);
        }

        [Fact]
        public async Task Senha_de_suporte_errada_nao_gera_token()
        {
            var body = new StringContent("{\"Password\":\"errada\"}", Encoding.UTF8, "application/json");
            var resposta = await _host.CreateClient().PostAsync("api/fuelmonitor/logs/authenticate", body);

            Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
        }

        [Fact]
        public async Task Visualizador_le_o_arquivo_do_dia_e_separa_por_prefixo()
        {
            var pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            Directory.CreateDirectory(pasta);
            // Unprefixed files are named yyyy-MM-dd-api.json. The pdv_ file must show up only
            // under prefix=pdv.
            File.WriteAllText(Path.Combine(pasta, "2001-02-03-api.json"),
                "{\"Time\":\"2001-02-03 10:20:30.0000\",\"Level\":\"INFO\",\"Origem\":\"A\",\"Nested\":{\"Message\":\"um\"}}\r\n" +
                "{\"Time\":\"2001-02-03 10:21:00.0000\",\"Level\":\"ERROR\",\"Origem\":\"B\",\"Nested\":{\"Message\":\"dois\",\"Exception\":\"falha\"}}\r\n");
            File.WriteAllText(Path.Combine(pasta, "pdv_2001-02-04-api.json"),
                "{\"Time\":\"2001-02-04 08:00:00.0000\",\"Level\":\"WARN\",\"Origem\":\"C\",\"Nested\":{\"Message\":\"tres\"}}\r\n");
            var token = await _host.Token();

            var logs = JArray.Parse(await (await _host.Get("api/fuelmonitor/logs/2001-02-03", token)).Content.ReadAsStringAsync());
            var datas = JArray.Parse(await (await _host.Get("api/fuelmonitor/logs", token)).Content.ReadAsStringAsync()).Select(d => (DateTime)d).ToList();
            var datasPdv = JArray.Parse(await (await _host.Get("api/fuelmonitor/logs?prefix=pdv", token)).Content.ReadAsStringAsync()).Select(d => (DateTime)d).ToList();

            Assert.Equal(new[] { "um", "dois" }, logs.Select(l => (string)l["Nested"]["Message"]));
            // Level comes back as a number, not as the text written in the file.
            Assert.Equal(2, (int)logs[1]["Level"]); // ERROR
            Assert.Contains(new DateTime(2001, 2, 3), datas);
            Assert.DoesNotContain(new DateTime(2001, 2, 4), datas);
            Assert.Equal(new[] { new DateTime(2001, 2, 4) }, datasPdv);
        }

        [Fact]
        public async Task Visualizador_le_o_log_que_o_proprio_servico_grava()
        {
            var token = await _host.Token();

            var logs = JArray.Parse(await (await _host.Get($"api/fuelmonitor/logs/{DateTime.Today:yyyy-MM-dd}", token)).Content.ReadAsStringAsync());

            // The host writes its own startup entries to today's file, so this passes only when
            // the service logs where the viewer reads.
            Assert.Contains(logs, l => (string)l["Origem"] == "Microsoft.Hosting.Lifetime");
        }
    }
}
