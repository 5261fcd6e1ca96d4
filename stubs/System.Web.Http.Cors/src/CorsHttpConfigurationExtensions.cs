// Stand-in for System.Web.Http.CorsHttpConfigurationExtensions (Microsoft.AspNet.WebApi.Cors, not served), not the real thing.
// EnableCors adds a message handler: a preflight (OPTIONS with Origin) is answered at once, and
// every answer to a request with Origin gets the Access-Control-Allow-* headers of the policy.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Cors;

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration, EnableCorsAttribute defaultPolicyProvider)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(defaultPolicyProvider));
        }

        private class CorsMessageHandler : DelegatingHandler
        {
            private readonly EnableCorsAttribute policy;

            public CorsMessageHandler(EnableCorsAttribute policy)
            {
                this.policy = policy;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (!request.Headers.TryGetValues("Origin", out var values))
                    return await base.SendAsync(request, cancellationToken);

                var origin = values.First();
                // A preflight from an origin not in the list goes on down the pipeline here; Web
                // API CORS answers it with 400.
                if (policy.Origins != "*" && !policy.Origins.Split(',').Select(x => x.Trim()).Contains(origin, StringComparer.OrdinalIgnoreCase))
                    return await base.SendAsync(request, cancellationToken);

                HttpResponseMessage response;
                if (request.Method == HttpMethod.Options && request.Headers.Contains("Access-Control-Request-Method"))
                {
                    response = new HttpResponseMessage(HttpStatusCode.OK);
                    var method = request.Headers.GetValues("Access-Control-Request-Method").First();
                    response.Headers.Add("Access-Control-Allow-Methods", policy.Methods == "*" ? method : policy.Methods);
                    if (request.Headers.TryGetValues("Access-Control-Request-Headers", out var headers))
                        response.Headers.Add("Access-Control-Allow-Headers", policy.Headers == "*" ? string.Join(",", headers) : policy.Headers);
                }
                else
                    response = await base.SendAsync(request, cancellationToken);

                response.Headers.Add("Access-Control-Allow-Origin", policy.Origins == "*" ? "*" : origin);
                return response;
            }
        }
    }
}
