/*
 * Sends HTTP requests through HttpWebRequest and deserialises their responses. Each public entry
 * point takes or creates a request. WsMounting then sets the verb, headers, proxy and body bytes,
 * and WsCommunication writes the body, waits for the response and converts it according to the
 * request's content type. The constructor changes process-wide ServicePointManager and cache
 * settings each time a RestHelper is created, so they affect every request in the process and not
 * only this instance's. Writing the request body and waiting for the response both use
 * Const_TimeOutSecounds and abort the request when it is exceeded.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Linq;
using System.Web;
using FenteDex.Library.Converters;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Pay.Commons.Constants;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Proxies;
using System.Threading;

namespace FenteDex.Helpers.PixHelper.Miscellaneous
{
    public class RestHelper
    {

        private ProxyParametro _bankSetting;

        #region publicproperty - propriedades publicas
        /// <summary>
        /// A new array is built on each read; it lists 200, 204, 201 and 202. A response with any
        /// other status that reaches WsGetResponse is turned into a CommunicateSrvException there.
        /// </summary>
        public HttpStatusCode[] statusCodes { get => new HttpStatusCode[] { HttpStatusCode.OK, HttpStatusCode.NoContent, HttpStatusCode.Created, HttpStatusCode.Accepted }; }

        #endregion publicproperty - propriedades publicas

        #region publicmethod - metodos publicos
        public RestHelper(ProxyParametro bankSetting)
        {
            _bankSetting = bankSetting;

            // These statics apply to every HttpWebRequest in the process, not only to requests
            // made through this instance.
            ServicePointManager.DefaultConnectionLimit = 15;
            ServicePointManager.DnsRefreshTimeout = 0; //DNS KeepAlive Timeout - Avoid DNS cache problems.
            ServicePointManager.Expect100Continue = true;
            // Each construction adds one more handler; this handler accepts a server certificate
            // only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            // Caching is disabled as the default for all HttpWebRequests.
            HttpWebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

        }

        /// <summary>
        /// The HTTP verb is not passed in here: it is read from an attribute on TReq through
        /// GetAtrVerb. IsLimitedTimeOut is not read by this method. body is sent as a form; with
        /// isIgnoreError a failed call returns default(TResp); logMode false keeps the call off
        /// the console.
        /// </summary>
        public TResp WsPixRequest<TResp, TReq>(HttpWebRequest webRequest, ContentTypeWsEnum content, object value = null, Dictionary<string, string> headers = null, Dictionary<string, string> body = null, bool IsLimitedTimeOut = false, bool isIgnoreError = false, string uri = null, bool logMode = true)
        {
            // When no request is given, one is created from uri, so one of the two must be
            // non-null.
            webRequest = webRequest ?? WebRequest.CreateHttp(uri);
            // The verb comes from an attribute on TReq, not from the caller.
            var enumMethod = TypesExtensions.GetAtrVerb(typeof(TReq));
            byte[] dataToSend = WsMounting<TReq>(enumMethod, content, webRequest, headers, body, value);

            return WsCommunication<TResp>(content, webRequest, dataToSend, isIgnoreError, logMode);
        }

        /// <summary>
        /// The verb is explicit here, and parameters become a url-encoded body.
        /// </summary>
        public TResp WsRequest<TResp, TReq>(VerbsEnum enumMethod, ContentTypeWsEnum enumContentType, string url, Dictionary<string, string> headers = null, Dictionary<string, string> parameters = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);

            byte[] dataToSend = WsMounting<TReq>(enumMethod, enumContentType, request, headers, parameters);

            return WsCommunication<TResp>(enumContentType, request, dataToSend);
        }

        /// <summary>
        /// Like the overload above, but it uses an existing request, takes a body object and lets
        /// the caller choose the JSON settings.
        /// </summary>
        public TResp WsRequest<TResp, TReq>(HttpWebRequest webRequest, VerbsEnum verb, ContentTypeWsEnum content, object body, Dictionary<string, string> headers = null, Dictionary<string, string> parameters = null, JsonSerializerSettings settings = null)
        {
            byte[] dataToSend = WsMounting<TReq>(verb, content, webRequest, headers, parameters, body, settings);

            return WsCommunication<TResp>(content, webRequest, dataToSend);
        }

        public TResp WsRequestObj<TResp, TReq>(VerbsEnum verb, ContentTypeWsEnum content, string uri, object body, Dictionary<string, string> headers = null, Dictionary<string, string> parameters = null, JsonSerializerSettings settings = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);

            byte[] dataToSend = WsMounting<TReq>(verb, content, request, headers, parameters, body, settings);

            return WsCommunication<TResp>(content, request, dataToSend);
        }

        #endregion publicmethod - metodos publicos

        #region privatemethod - metodos privados

        #region wscomunicacao

        /// <summary>
        /// Throws when the response is null or default, including the null WsGetResponse returns
        /// on timeout, and when deserialisation yields null. Every failure is written to
        /// the console (unless logMode is false) and then rethrown unchanged, or answered with
        /// default(TResp) when isIgnoreError is set.
        /// </summary>
        private TResp WsCommunication<TResp>(ContentTypeWsEnum enumContentType, HttpWebRequest request, byte[] dataToSend = null, bool isIgnoreError = false, bool logMode = true)
        {
            try
            {
                // The body must be written before the response is requested, because
                // HttpWebRequest sends the request when the response is asked for.
                WsSetRequest(request, dataToSend);

                string response = WsGetResponse(request);

                // This catches the null that WsGetResponse returns on a timeout or when there is
                // no response stream.
                if (response.IsNullOrDefault())
                    throw new Exception("Sem retorno de WebService!!!");

                // The format is chosen by the request's content type, not by the content type of
                // the response.
                var oRetorno = WsReturn<TResp>(enumContentType, response);

                if (oRetorno == null)
                    throw new Exception("Retorno não deserealizado!!!");

                return (TResp)oRetorno;
            }
            catch (WebException e)
            {
                // The body of a WebException's error response is logged after being parsed as
                // JSON.
                if (logMode && e.Response != null)
                    Console.Write(JsonConvert.DeserializeObject(new StreamReader(e.Response.GetResponseStream()).ReadToEnd()));

                if (logMode) Console.Write(e);
                // When isIgnoreError is set, a failure gives default(TResp), which is null for
                // reference types, instead of an exception.
                if (isIgnoreError) return default(TResp);
                throw;
            }
            catch (Exception e)
            {
                if (logMode) Console.Write(e);
                if (isIgnoreError) return default(TResp);
                throw;
            }
        }

        private byte[] WsMounting<TReq>(VerbsEnum enumMethod, ContentTypeWsEnum enumContentType, HttpWebRequest request, Dictionary<string, string> headers, Dictionary<string, string> parameters, object value = null, JsonSerializerSettings settings = null)
        {
            // The method and content type strings come from the enum descriptions.
            request.Method = enumMethod.GetPixEnumDescription();
            // The User-Agent is the namespace name of RestHelper.
            request.UserAgent = typeof(RestHelper).Namespace;
            request.Accept = "*/*";
            request.ContentType = enumContentType.GetPixEnumDescription();
            // With KeepAlive false, each request uses its own connection.
            request.KeepAlive = false;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (headers != null)
            {
                foreach (var item in headers)
                    request.Headers.Add(item.Key, item.Value);
            }

            // A parameters dictionary replaces any value that was passed. For example
            // {"grant_type":"client_credentials","scope":"a b"} becomes
            // "grant_type=client_credentials&scope=a+b".
            if (parameters != null)
            {
                List<string> lParam = new List<string>();
                foreach (var item in parameters)
                    lParam.Add(HttpUtility.UrlEncode(item.Key) + "=" + HttpUtility.UrlEncode(item.Value));

                value = string.Join("&", lParam);
            }

            // Three combinations are handled: URL with user and password, URL only with default
            // credentials, or user and password only on the request's current proxy. Any other mix
            // leaves the proxy as it is.
            if (_bankSetting.IsProxy)
            {
                if (!string.IsNullOrEmpty(_bankSetting.ProxyUrl) && !string.IsNullOrEmpty(_bankSetting.ProxyUser) && !string.IsNullOrEmpty(_bankSetting.ProxyPassword))
                {
                    request.Proxy = new WebProxy(_bankSetting.ProxyUrl, false)
                    {
                        Credentials = new NetworkCredential(
                           _bankSetting.ProxyUser,
                           _bankSetting.ProxyPassword)
                    };
                }
                else if (!string.IsNullOrEmpty(_bankSetting.ProxyUrl) && string.IsNullOrEmpty(_bankSetting.ProxyUser) && string.IsNullOrEmpty(_bankSetting.ProxyPassword))
                {
                    request.Proxy = new WebProxy(_bankSetting.ProxyUrl, false)
                    {
                        UseDefaultCredentials = true
                    };
                }
                else if (string.IsNullOrEmpty(_bankSetting.ProxyUrl) && !string.IsNullOrEmpty(_bankSetting.ProxyUser) && !string.IsNullOrEmpty(_bankSetting.ProxyPassword))
                {
                    request.Proxy.Credentials = new NetworkCredential(
                           _bankSetting.ProxyUser,
                           _bankSetting.ProxyPassword);
                }
            }

            byte[] dataToSend = null;

            if (value != null)
            {
                // If FormatPropertysFromBodyRaw returns null, no body is sent.
                var objBody = property.FormatPropertysFromBodyRaw<TReq>(value);

                if (objBody != null)
                {

                    switch (enumContentType)
                    {
                        // By default null members are left out and the JSON is indented; custom
                        // settings replace both of these.
                        case ContentTypeWsEnum.ApplicationJson:
                            if (settings is null)
                                dataToSend = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(objBody, new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    Formatting = Formatting.Indented
                                }));
                            else
                                dataToSend = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(objBody, settings));

                            request.ContentLength = dataToSend.Length;
                            break;
                        case ContentTypeWsEnum.XWwwFormUrlencoded:
                        case ContentTypeWsEnum.TextPlain:
                            // The bytes come from value.ToString(), the joined parameter string,
                            // and not from objBody; ASCII encoding turns any non-ASCII character
                            // into '?'. Content types not listed in this switch send no body.
                            dataToSend = Encoding.ASCII.GetBytes(value.ToString());

                            request.ContentLength = dataToSend.Length;

                            break;
                    }
                }
            }

            return dataToSend;
        }

        private dynamic WsReturn<TResp>(ContentTypeWsEnum enumContentType, string response)
        {
            // A content type not listed here gives default(TResp). For reference types that is
            // null, which WsCommunication rejects as not deserialised.
            switch (enumContentType)
            {

                case ContentTypeWsEnum.ApplicationJson:
                    return WsReturnJson<TResp>(response);

                case ContentTypeWsEnum.TextHml:
                    return WsReturnXml<TResp>(response);

                case ContentTypeWsEnum.XWwwFormUrlencoded:
                    return WsReturnUrlEncoded<TResp>(response);

                case ContentTypeWsEnum.TextPlain:
                    // This works only when TResp is a type that Convert.ChangeType can reach from
                    // string.
                    return Convert.ChangeType(response, typeof(TResp));

                default:
                    return default(TResp);
            }
        }

        private TResp WsReturnJson<TResp>(string response)
        {
            // Non-generic System types such as string or int are converted directly from the raw
            // text, so with TResp string the body is returned unchanged. Generic types and all
            // other types are parsed as JSON.
            if (!typeof(TResp).IsGenericType && typeof(TResp).FullName.StartsWith("System."))
                return (TResp)Convert.ChangeType(response, typeof(TResp));
            else
                return Json.Deserializejson<TResp>(response);
        }

        private TResp WsReturnUrlEncoded<TResp>(string response)
        {
            // A form-encoded request still expects a JSON response, as with the OAuth token reply.
            return Json.Deserializejson<TResp>(response);
        }

        private TResp WsReturnXml<TResp>(string response)
        {
            return Xml.DeserializeXml<TResp>(response);
        }

        /// <summary>
        /// Waits at most Const_TimeOutSecounds for the response. On timeout it aborts the request,
        /// freeing its connection, and returns null, which WsCommunication turns into an exception.
        /// </summary>
        private string WsGetResponse(HttpWebRequest request)
        {
            // Begin/End with a wait handle gives a timeout while still blocking. EndGetResponse
            // throws WebException for error statuses, which WsCommunication handles.
            IAsyncResult result = request.BeginGetResponse(null, null);

            if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(CommonsConstants.Const_TimeOutSecounds)))
            {
                request.Abort();
                return null;
            }

            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result))
            {
                if (!statusCodes.Contains(response.StatusCode))
                    throw new CommunicateSrvException("Tentativa de conexão com o servidor falhou, status: " + response.StatusDescription);

                using (Stream stream = response.GetResponseStream())
                {
                    // A null return here also ends in the no-response exception in
                    // WsCommunication.
                    if (stream == null)
                        return null;

                    using (var sr = new StreamReader(stream))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
        }

        private void WsSetRequest(HttpWebRequest request, byte[] dataToSend)
        {
            // With no body, for example on a GET, the request stream is never opened.
            if (dataToSend != null)
            {
                request.ContentLength = dataToSend.Length;
                IAsyncResult result = request.BeginGetRequestStream(null, null);

                // On timeout the request is aborted, and the path is added to the message to
                // identify the call.
                if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(CommonsConstants.Const_TimeOutSecounds)))
                {
                    request.Abort();
                    throw new CommunicateSrvException(CommonsConstants.Const_MessagemTimeOut + "\nURL: " + request.Address.AbsolutePath);
                }

                using (Stream stream = request.EndGetRequestStream(result))
                {
                    stream.Write(dataToSend, 0, dataToSend.Length);
                }
            }
        }

        #endregion wscomunicacao

        #endregion privatemethod - metodos privados
    }
}
