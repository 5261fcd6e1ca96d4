using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;
using FenteDex.Api;
using FenteDex.Controllers.Seguranca;
using FenteDex.Controllers.Sistema;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>The API's own registration (routes, RequestInterceptor) over an in-memory HttpServer; no database.</summary>
    public class ApiSecurityTests
    {
        /// <summary>As under the site's host: the request's user is HttpContext.User.</summary>
        class ContextoDoSite : HttpRequestContext
        {
            public override IPrincipal Principal { get => HttpContext.Current.User; set => HttpContext.Current.User = value; }
        }

        static HttpResponseMessage Enviar(HttpMethod metodo, string url, string token = null)
        {
            var config = new HttpConfiguration();
            new WebApiApplication().RegisterHttpConfiguration(config);
            // The site always has an HttpContext; RequestInterceptor sets its User. Mono's System.Web, once used,
            // reads every configuration section as a hosted site's, which a test host is not: the process's
            // configuration system is put back for the tests that run after these.
            var sistema = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var doProcesso = sistema.GetValue(null);
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            var request = new HttpRequestMessage(metodo, "http://localhost/" + url);
            request.SetRequestContext(new ContextoDoSite { Configuration = config });
            request.Headers.Add("Origin", "http://localhost");
            if (token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            try
            {
                using (var server = new HttpServer(config))
                using (var invoker = new HttpMessageInvoker(server))
                    return invoker.SendAsync(request, CancellationToken.None).Result;
            }
            finally { sistema.SetValue(null, doProcesso); }
        }

        static string TokenDoAuthenticate()
        {
            var criar = typeof(SecurityController).GetMethod("CreateToken", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)criar.Invoke(new SecurityController(), new object[] { "ADMIN", null });
        }

        [Fact]
        public void Token_emitido_passa_no_RequestInterceptor_e_adulterado_e_recusado()
        {
            var token = TokenDoAuthenticate();

            var resposta = Enviar(HttpMethod.Get, "api/security/getstationid", token);
            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.Equal(Environment.MachineName, (string)resposta.Content.ReadAsAsync<Newtonsoft.Json.Linq.JObject>().Result["MachineName"]);

            var partes = token.Split('.');
            var adulterado = partes[0] + "." + partes[1] + "." + (partes[2][0] == 'A' ? "B" : "A") + partes[2].Substring(1);
            Assert.Equal(HttpStatusCode.Unauthorized, Enviar(HttpMethod.Get, "api/security/getstationid", adulterado).StatusCode);
        }

        [Fact]
        public void Acao_Authorize_recusa_sem_token_e_acao_anonima_responde()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Enviar(HttpMethod.Get, "api/security/getstationid").StatusCode);

            // authenticate without a body reaches the action (no 401), which refuses the empty login itself.
            Assert.Equal(HttpStatusCode.InternalServerError, Enviar(HttpMethod.Post, "api/security/authenticate").StatusCode);
        }

        [Fact]
        public void Mobile_e_Update_chegam_aos_seus_repositorios()
        {
            // MobileController's actions are [Authorize]; the value types come from MobileRepository without the database.
            const string tipos = "api/mobile/ajustesclientesvalorespersonalizadofilldropdowntipovalor";
            Assert.Equal(HttpStatusCode.Unauthorized, Enviar(HttpMethod.Get, tipos).StatusCode);
            var resposta = Enviar(HttpMethod.Get, tipos, TokenDoAuthenticate());
            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.Equal(new[] { "1", "2", "3", "4" }, resposta.Content.ReadAsAsync<Newtonsoft.Json.Linq.JArray>().Result.Select(t => (string)t["Codigo"]));

            // UpdateController's class is [Authorize]; geturlmq is [AllowAnonymous] and UrlMQ answers "" when the database can't be read.
            resposta = Enviar(HttpMethod.Get, "api/update/geturlmq");
            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.Equal("", resposta.Content.ReadAsAsync<string>().Result);
        }

        [Fact]
        public void Rotas_mapeiam_controller_action_e_id()
        {
            var config = new HttpConfiguration();
            new WebApiApplication().RegisterHttpConfiguration(config);
            config.EnsureInitialized();
            Assert.Equal("api/{controller}/{action}/{id}", config.Routes["ActionRoute"].RouteTemplate);

            var dados = config.Routes.GetRouteData(new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/produtos/getfichabyid/42"));
            Assert.Equal("produtos", dados.Values["controller"]);
            Assert.Equal("getfichabyid", dados.Values["action"]);
            Assert.Equal("42", dados.Values["id"]);
        }

        /// <summary>The action the API's routes and action selector pick for a request, as "Name(ParameterTypes)".</summary>
        static string Acao(HttpMethod metodo, string url)
        {
            GC.KeepAlive(typeof(UpdateController)); // the API finds its controllers among the loaded assemblies
            var config = new HttpConfiguration();
            new WebApiApplication().RegisterHttpConfiguration(config);
            config.EnsureInitialized();
            var request = new HttpRequestMessage(metodo, "http://localhost/" + url);
            var dados = config.Routes.GetRouteData(request);
            request.SetRouteData(dados);
            request.SetConfiguration(config);
            dados.RemoveOptionalRoutingParameters(); // as HttpRoutingDispatcher does
            var contexto = new HttpControllerContext(config, dados, request) { ControllerDescriptor = config.Services.GetHttpControllerSelector().SelectController(request) };
            var acao = config.Services.GetActionSelector().SelectAction(contexto);
            return acao.ActionName + "(" + string.Join(",", acao.GetParameters().Select(p => p.ParameterType.Name)) + ")";
        }

        [Fact]
        public void GetSync_escolhe_a_sobrecarga_pelo_tipo_do_id()
        {
            Assert.Equal("GetSync(Guid)", Acao(HttpMethod.Get, "api/update/getsync/0f8fad5b-d9cb-469f-a165-70867728950e"));
            Assert.Equal("GetSync(Int32)", Acao(HttpMethod.Get, "api/mobile/getsync/5"));
            Assert.Equal("GetSync(String)", Acao(HttpMethod.Get, "api/update/getsync/abc"));
        }

        [Fact]
        public void DeleteSync_por_POST_chega_a_uma_acao()
        {
            Assert.Equal("DeleteSync(Guid)", Acao(HttpMethod.Post, "api/update/deletesync"));
            Assert.Equal("DeleteSync(Int32)", Acao(HttpMethod.Post, "api/update/deletesync/5"));
        }

        [Fact]
        public void GetAllSync_sem_id_chega_a_uma_acao()
        {
            Assert.Equal("GetAllSync()", Acao(HttpMethod.Get, "api/update/getallsync"));
            Assert.Equal("GetAllSync(Boolean)", Acao(HttpMethod.Get, "api/update/getallsync?ignoraGrupo=true"));
        }
    }
}
