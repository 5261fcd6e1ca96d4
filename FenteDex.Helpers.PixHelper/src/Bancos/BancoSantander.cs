/*
 * Builds authenticated HTTP requests for the Santander Pix API. The constructor picks this bank's
 * Pix wallet, and the getters return either fixed homologation values or the wallet's values.
 * WsRequest first calls GetCredentials, which posts client_id and client_secret to the token URL
 * along with the request type's scope. It then builds the service URL and adds the Bearer header
 * and the client certificate. When a wallet account exists, the certificate goes on both the token
 * request and the service request, in either mode.
 */
namespace FenteDex.Helpers.PixHelper.Bancos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using FenteDex.Helpers.PixHelper.Miscellaneous;
    using FenteDex.Library.Enumerations;
    using FenteDex.Library.Pay.Commons.Extensions;
    using FenteDex.Library.Pay.Enumerators;
    using FenteDex.Library.Pay.Interfaces.Bancos;
    using FenteDex.Library.Pay.Proxies;

    public class BancoSantander : IBanco
    {
        /// <summary>
        /// Parameters given to the constructor; IsHomologacao on it chooses between fixed values
        /// and wallet values in the getters.
        /// </summary>
        private ProxyParametro _bank;
        /// <summary>
        /// Pix wallet for this bank, or null; the production getters dereference it, and IsLiberado
        /// reports whether it exists.
        /// </summary>
        private ProxyCarteira _carteira;

        #region ATRIBUTOS
        private string chave_dict_homolog { get => "04539073000107"; }
        /// <summary>
        /// Homologation uses the fixed key; production reads the wallet's key and so needs a
        /// wallet.
        /// </summary>
        public string chaveDict { get => _bank.IsHomologacao ? chave_dict_homolog : _carteira.ChaveDict; }        
        // Client Pix SANTANDER = Client_ID
        private string client_id { get => _bank.IsHomologacao ? "<CLIENT_ID_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientIdPix; }
        private string client_secret { get => _bank.IsHomologacao ? "<CLIENT_SECRET_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientSecretPix; }

        /// <summary>
        /// Token endpoint; UrlAuth adds grant_type and scope as a query string.
        /// </summary>
        private string url_OAuth { get => _bank.IsHomologacao ? "https://trust-pix-h.santander.com.br/oauth/token" : _carteira.UrlOAuth; }
        /// <summary>
        /// Service base URL, filled in by FormatParameters in UrlServices.
        /// </summary>
        private string url { get => _bank.IsHomologacao ? "https://trust-pix-h.santander.com.br/api/v1" : _carteira.Url; }

        /// <summary>
        /// Taken from the Pix wallet _carteira and created again on every read.
        /// </summary>
        private X509Certificate2 certificado
        {
            get
            {
                // Only an account on the wallet yields a certificate. Both request paths check for
                // null, so no certificate simply means none is attached.
                if (_carteira?.ContaCorrente is not null)
                    return new X509Certificate2(
                        _carteira.ContaCorrente.DigitalCertificate,
                        _carteira.ContaCorrente.DigitalCertificateSenha,
                        X509KeyStorageFlags.Exportable
                    );

                return null;
            }
        }
        #endregion ATRIBUTOS

        #region CONSTRUTOR
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="objParams"></param>
        public BancoSantander(ProxyParametro objParams)
        {
            _bank = objParams;
            // Takes the first wallet entry with the Pix operator and this bank's id; stays null
            // when TechPay is null or nothing matches.
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pix && a.eBanco == id);
        }
        #endregion CONSTRUTOR

        #region PROPRIEDADES - Observação: Somente o Banco que utiliza os valores podem retornar.
        /// <summary>
        /// Controle de função do Banco, varia de Banco para Banco...
        /// </summary>
        public BancosEnum id { get => BancosEnum.Banco_Santander_033; }
        /// <summary>
        /// Logo Banco em Base64.
        /// </summary>
        public byte[] Imagem { get => id.GetImage(); }
        public StatusPixEnum statusRemocao { get => StatusPixEnum.REMOVIDO_USUARIO_RECEBEDOR; }
        #endregion PROPRIEDADES

        #region METODOS para as classes...
        /// <summary>
        /// Nothing to generate; the certificate comes from the wallet account.
        /// </summary>
        public void GenerateCertificate() { }
        /// <summary>
        /// Checa se o Banco possui um certificado ativo?
        /// </summary>
        /// <returns></returns>
        public bool IsLiberado() => _carteira is not null;
        /// <summary>
        /// Retorborna uma mensagem de erro resumida, decifrada para o usuário...
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string MessageError(string message) => message;
        /// <summary>
        /// Metodo que cria os cabeçalhos e configurações de cada Bind....
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HttpWebRequest WsRequest<TResp, TReq>(object value)
        {
            // The token comes first; its Bearer header feeds both the URL formatting and the
            // request headers.
            var headers = GetCredentials<TReq>(value);
            if (headers is null)
                throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");

            // Unlike the other bank classes, no developer key is appended to the URL.
            var wrq = WebRequest.CreateHttp(UrlServices<TReq>(value, headers));
            if (headers is not null)
                foreach (var item in headers)
                    wrq.Headers.Add(item.Key, item.Value);

            // The certificate is attached in both homologation and production whenever the wallet
            // account provides one.
            if (certificado is not null)
                wrq.ClientCertificates.Add(certificado);

            return wrq;
        }
        #endregion

        #region MÉTODOS AUXILIARES...
        /// <summary>
        /// Only TReq matters, through the scope in UrlAuth; value is not read.
        /// </summary>
        private Dictionary<string, string> GetCredentials<TReq>(object value)
        {
            // The same certificate is attached to the token request, so the token call also uses
            // mutual TLS when a certificate exists.
            var wrq = WebRequest.CreateHttp(UrlAuth<TReq>());
            if (certificado is not null)
                wrq.ClientCertificates.Add(certificado);

            // The body holds only the client credentials; grant_type travels in the query built by
            // UrlAuth, and no headers are sent.
            var body = new Dictionary<string, string>()
            {
                {"client_id", client_id },
                {"client_secret", client_secret },
            };

            var webHelper = new RestHelper(_bank);
            var resp = webHelper.WsPixRequest<ObjCommons.Credenciais, ObjCommons.Credenciais>
            (
                webRequest: wrq,
                uri: null,
                content: ContentTypeWsEnum.UrlEncoded,
                headers: null,
                body: body,
                logMode: false
            );

            // Only access_token is used; the result holds just the Bearer header.
            return new Dictionary<string, string>() { { "Authorization", $"Bearer {resp.access_token}" } };
        }
        /// <summary>
        /// The query puts whatever typeof(T).GetAtrScope() returns after scope=, so for a scope S:
        /// url_OAuth?grant_type=client_credentials&amp;scope=S.
        /// </summary>
        private string UrlAuth<T>() => $"{url_OAuth}?grant_type=client_credentials&scope={typeof(T).GetAtrScope()}";
        /// <summary>
        /// The result of FormatParameters is returned unchanged.
        /// </summary>
        private string UrlServices<T>(object value, Dictionary<string, string> headers)
            => url.FormatParameters<T>(value, headers);
        #endregion METODOS AUXILIARES...
    }
}
