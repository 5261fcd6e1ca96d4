// Stand-in for System.Web.Http.SelfHost.HttpSelfHostServer (Microsoft.AspNet.WebApi.SelfHost, not served), not the real thing.
// Listens on the configuration's base address with System.Net.HttpListener and hands each request
// to the Web API pipeline (HttpServer), then writes its answer back.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Hosting;

namespace System.Web.Http.SelfHost
{
    public class HttpSelfHostServer : HttpServer
    {
        private readonly HttpSelfHostConfiguration configuration;
        private HttpListener listener;

        public HttpSelfHostServer(HttpSelfHostConfiguration configuration)
            : base(configuration)
        {
            this.configuration = configuration;
        }

        public Task OpenAsync()
        {
            var prefix = configuration.BaseAddress.GetLeftPart(UriPartial.Path);
            listener = new HttpListener();
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            Task.Run(() => Listen(listener));
            return Task.CompletedTask;
        }

        public Task CloseAsync()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
            return Task.CompletedTask;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CloseAsync().Wait();
            base.Dispose(disposing);
        }

        private async Task Listen(HttpListener httpListener)
        {
            while (httpListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await httpListener.GetContextAsync();
                }
                catch (Exception) when (!httpListener.IsListening)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                var _ = Task.Run(() => Process(context));
            }
        }

        private async Task Process(HttpListenerContext context)
        {
            var output = context.Response;
            try
            {
                using (var request = ToRequestMessage(context.Request))
                using (var response = await SendAsync(request, CancellationToken.None))
                {
                    output.StatusCode = (int)response.StatusCode;
                    output.StatusDescription = response.ReasonPhrase ?? response.StatusCode.ToString();
                    foreach (var header in response.Headers)
                        output.Headers.Add(header.Key, string.Join(",", header.Value));

                    if (response.Content != null)
                    {
                        var body = await response.Content.ReadAsByteArrayAsync();
                        foreach (var header in response.Content.Headers.Where(x => x.Key != "Content-Length"))
                            output.Headers.Add(header.Key, string.Join(",", header.Value));
                        output.ContentLength64 = body.Length;
                        await output.OutputStream.WriteAsync(body, 0, body.Length);
                    }
                    else
                        output.ContentLength64 = 0;
                }
            }
            catch (Exception)
            {
                try { output.StatusCode = (int)HttpStatusCode.InternalServerError; } catch (Exception) { }
            }
            finally
            {
                try { output.Close(); } catch (Exception) { }
            }
        }

        private static HttpRequestMessage ToRequestMessage(HttpListenerRequest input)
        {
            var request = new HttpRequestMessage(new HttpMethod(input.HttpMethod), input.Url);
            if (input.HasEntityBody)
                request.Content = new StreamContent(input.InputStream);

            foreach (var name in input.Headers.AllKeys)
            {
                var values = input.Headers.GetValues(name);
                if (!request.Headers.TryAddWithoutValidation(name, values))
                {
                    if (request.Content == null)
                        request.Content = new ByteArrayContent(new byte[0]);
                    request.Content.Headers.TryAddWithoutValidation(name, values);
                }
            }

            request.Properties[HttpPropertyKeys.IsLocalKey] = new Lazy<bool>(() => input.IsLocal);
            return request;
        }
    }
}
