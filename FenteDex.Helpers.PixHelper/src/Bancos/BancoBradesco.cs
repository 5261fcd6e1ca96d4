/*
 * Builds authenticated HttpWebRequest objects for this bank's Pix API. The constructor picks the
 * first wallet in the parameters' TechPay list whose operator is Pix and whose bank is this one.
 * The private properties then return either that wallet's settings or fixed homologation values,
 * depending on IsHomologacao. WsRequest first calls GetCredentials, which posts a
 * client-credentials OAuth request through RestHelper and turns the returned token into a Bearer
 * header. It then creates the request at a URL formatted from value and attaches that header and
 * the client certificate. Outside homologation the key, credential and URL properties read
 * _carteira directly, so IsLiberado should be true before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using FenteDex.Helpers.PixHelper.Miscellaneous;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Commons.Constants;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Exceptions;
using FenteDex.Library.Pay.Interfaces.Bancos;
using FenteDex.Library.Pay.Proxies;

namespace FenteDex.Helpers.PixHelper.Bancos
{
    public class BancoBradesco : IBanco
    {
        private ProxyParametro _bank;
        private ProxyCarteira _carteira;

        #region properties - propriedades

        /// <summary>
        /// In homologation the fixed key is returned whatever wallet was found; otherwise the
        /// wallet's own DICT key is used.
        /// </summary>
        public string chaveDict { get => !_bank.IsHomologacao ? _carteira.ChaveDict : chave_dict_homolog; }
        public BancosEnum id { get => BancosEnum.BankBradesco; }
        public byte[] Imagem { get => id.GetImage(); }
        /// <summary>
        /// For this bank a removal is always reported as Concluido.
        /// </summary>
        public StatusPixEnum statusRemocao { get => StatusPixEnum.Concluido; }
        #endregion properties - propriedades
        #region private - privados 

        private string chave_dict_homolog { get => "<homolog-dict-key>"; }

        /// <summary>
        /// Client-id do cliente em questão, disponibilizado pelo Bradesco, Obrigatório, string de até 36 caracteres.
        /// </summary>
        private string client_id { get => !_bank.IsHomologacao ? _carteira.ContaCorrente.ClientIdPix : "<homolog-client-id>"; }

        /// <summary>
        /// Client-secret do cliente em questão, disponibilizado pelo Bradesco, Obrigatório, string de até 36 caracteres.
        /// </summary>
        private string client_secret { get => !_bank.IsHomologacao ? _carteira.ContaCorrente.ClientSecretPix : "<homolog-client-secret>"; }

        /// <summary>
        /// The OAuth token endpoint, taken from the wallet outside homologation.
        /// </summary>
        private string url_OAuth { get => !_bank.IsHomologacao ? _carteira.UrlOAuth : "https://qrpix-h.bradesco.com.br/oauth/token"; }

        /// <summary>
        /// The base URL that UrlServices formats each service path onto.
        /// </summary>
        private string url { get => !_bank.IsHomologacao ? _carteira.Url : "https://qrpix-h.bradesco.com.br/v2"; }

        /// <summary>
        /// The certificate is taken from the Pix wallet _carteira. A new X509Certificate2 is built
        /// on every read.
        /// </summary>
        private X509Certificate2 certificado { get => _carteira?.ContaCorrente?.DigitalCertificate.ToX509Certificate2(_carteira.ContaCorrente.DigitalCertificateSenha); }

        #endregion private - privados 
        public BancoBradesco(ProxyParametro objParams)
        {
            _bank = objParams;
            // FirstOrDefault gives null when TechPay is null or nothing matches, and then
            // IsLiberado returns false.
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pix && a.eBanco == id);
        }

        public void GenerateCertificate()
        {

        }

        public bool IsLiberado()
        {
            // True only when the constructor found a matching Pix wallet for this bank.
            return _carteira != null;
        }

        public string MessageError(string message)
        {
            return message;
        }
        public HttpWebRequest WsRequest<TResp, TReq>(object value)
        {
            try
            {
                // A new token is requested on every call; nothing here caches it between requests.
                var apiToken = GetCredentials<TReq>(value);

                if (apiToken is null)
                    throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");

                // The Bearer header dictionary is passed to UrlServices as well, so URL formatting
                // receives it together with value.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UrlServices<TReq>(value, apiToken));

                if (apiToken != null)
                {
                    foreach (var item in apiToken)
                        request.Headers.Add(item.Key, item.Value);
                }

                if (certificado != null)
                    request.ClientCertificates.Add(certificado);

                return request;
            }
            catch (PayException)
            {
                throw;
            }
            catch (WebException e)
            {
                // A WebException becomes a PayException with status Falha; a PayException passes
                // through unchanged, and any other exception is rethrown as a plain Exception
                // carrying only its full message text.
                throw new PayException(e, "Erro ao criar solicitação!", e.FullMessageException(), StatusEnum.Falha);
            }
            catch (Exception e)
            {
                throw new Exception(e.FullMessageException());
            }
        }
        /// <summary>
        /// TReq is used only to read the OAuth scope from its attribute, so each request type asks
        /// for its own scope.
        /// </summary>
        private Dictionary<string, string> GetCredentials<TReq>(object value)
        {
            try
            {
                // The token request uses the same client certificate as the service request.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url_OAuth);

                if (certificado != null)
                    request.ClientCertificates.Add(certificado);

                // These fields are sent as the form body, because RestHelper turns a dictionary
                // passed as body into a url-encoded string.
                var account = new Dictionary<string, string>();
                account.Add("grant_type", "client_credentials");
                account.Add("scope", TypesExtensions.GetAtrScope(typeof(TReq)));

                RestHelper rest = new RestHelper(_bank);
                // Credenciais serves as both request and response type, so the HTTP verb comes
                // from its attribute; client_id and client_secret are joined with a colon and
                // Base64-encoded for Basic authentication.
                var response = rest.WsPixRequest<ObjCommons.Credenciais, ObjCommons.Credenciais>(request,
                                                                     ContentTypeWsEnum.XWwwFormUrlencoded,
                                                                     null,
                                                                     new Dictionary<string, string>
                                                                     {
                                                                         {"Authorization", "Basic " + ObjCommons.Credenciais.Base64Encode(client_id + ":" + client_secret)}
                                                                     },
                                                                     account);

                // Only access_token is used from the response; any expiry it carries is not read.
                return new Dictionary<string, string>
                {
                    { "Authorization","Bearer " + response.access_token }
                };
            }
            catch (PayException)
            {
                throw;
            }
            catch (WebException e)
            {
                throw new PayException(e, "Erro ao criar solicitação!", e.FullMessageException(), StatusEnum.Falha);
            }
            catch (Exception e)
            {
                throw new Exception(e.FullMessageException());
            }
        }

        private string UrlServices<T>(object value, Dictionary<string, string> headers)
        {
            return property.FormatParameters<T>(url, value, headers, true);
        }
    }
}
