using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Pay.Commons.Extensions;

namespace FenteDex.Library.Helpers
{
    /// <summary>
    /// Chamadas REST às APIs do sistema e a serviços externos; a resposta JSON vira T.
    /// </summary>
    public static class RestHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// GET em baseUrl + controller + action + id. Os parâmetros vão nos cabeçalhos, ou na
        /// query string quando <paramref name="isQueryString"/>.
        /// </summary>
        public static T DoRequest<T>(string baseUrl, string controller = "", string action = "", string id = "", string token = "",
            bool isQueryString = false, params KeyValuePair<string, string>[] parametros)
        {
            var url = Combine(baseUrl, controller) + action + id;
            if (isQueryString && parametros.Length > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", parametros.Select(a => a.Key + "=" + Uri.EscapeDataString(a.Value ?? string.Empty)));

            var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (!isQueryString)
                AddHeaders(request, parametros);
            return Send<T>(request, token, null);
        }

        /// <summary>
        /// Requisição com o verbo informado e o corpo em JSON.
        /// </summary>
        public static T DoRequest<T>(VerbsEnum verb, string baseUrl, string uri, object body = null, string token = "",
            JsonSerializerSettings settings = null, params KeyValuePair<string, string>[] headers)
        {
            var request = new HttpRequestMessage(new HttpMethod(verb.GetPixEnumDescription()), Combine(baseUrl, uri));
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, settings ?? new JsonSerializerSettings()), Encoding.UTF8, "application/json");
            AddHeaders(request, headers);
            return Send<T>(request, token, settings);
        }

        /// <summary>
        /// POST JSON em baseUrl + path.
        /// </summary>
        public static T PostAsync<T>(string baseUrl, string path, object body) =>
            DoRequest<T>(VerbsEnum.POST, baseUrl, path, body);

        /// <summary>
        /// POST de um XML; a resposta XML vira T.
        /// </summary>
        public static T PostXmlData<T>(string url, string xml, params KeyValuePair<string, string>[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(xml, Encoding.UTF8, "text/xml") };
            AddHeaders(request, headers);
            var body = Read(request);
            using (var reader = new StringReader(body))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        private static T Send<T>(HttpRequestMessage request, string token, JsonSerializerSettings settings)
        {
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var body = Read(request);
            if (typeof(T) == typeof(string) && !body.TrimStart().StartsWith("\""))
                return (T)(object)body;
            return JsonConvert.DeserializeObject<T>(body, settings ?? new JsonSerializerSettings());
        }

        private static string Read(HttpRequestMessage request)
        {
            using (request)
            using (var response = Client.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                var body = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new CommunicateSrvException($"{request.Method} {request.RequestUri}: {(int)response.StatusCode} {response.ReasonPhrase}\n{body}");
                return body;
            }
        }

        private static void AddHeaders(HttpRequestMessage request, IEnumerable<KeyValuePair<string, string>> headers)
        {
            foreach (var item in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
                request.Headers.TryAddWithoutValidation(item.Key, item.Value);
        }

        /// <summary>
        /// Junta as partes com uma só barra entre elas.
        /// </summary>
        private static string Combine(string baseUrl, string path)
        {
            if (string.IsNullOrEmpty(path))
                return baseUrl;
            return baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
        }
    }
}
