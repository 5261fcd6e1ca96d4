/*
 * Builds authenticated HTTP requests for the Itau Pix API and manages the client certificate used
 * for mutual TLS. The constructor picks this bank's Pix wallet, and the getters return either
 * fixed homologation values or the wallet's values. Outside homologation, GenerateCertificate
 * either requests a certificate with the wallet's signing request when none is stored, or renews
 * the stored one when the wallet asks for it, and stores the bank's reply on the wallet. WsRequest
 * calls GetCredentials, whose OAuth call carries the certificate and the client credentials, then
 * builds the service URL and attaches the returned headers and, in production, the certificate.
 */
namespace FenteDex.Helpers.PixHelper.Bancos
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
    using FenteDex.Helpers.PixHelper.Miscellaneous;
    using FenteDex.Library.Enumerations;
    using FenteDex.Library.Extensions;
    using FenteDex.Library.Pay.Commons.Extensions;
    using FenteDex.Library.Pay.Enumerators;
    using FenteDex.Library.Pay.Interfaces.Bancos;
    using FenteDex.Library.Pay.Proxies;

    public class BancoItau : IBanco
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
        private string chave_dict_homolog { get => "7d9f0335-8dcc-4054-9bf9-0dbd61d36906"; }
        public string chaveDict { get => _bank.IsHomologacao ? chave_dict_homolog : _carteira.ChaveDict; }
        private string client_id { get => _bank.IsHomologacao ? "<CLIENT_ID_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientIdPix; }
        private string client_secret { get => _bank.IsHomologacao ? "<CLIENT_SECRET_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientSecretPix; }

        /// <summary>
        /// Token endpoint; GetCredentials posts to it as is, with no query string.
        /// </summary>
        private string url_OAuth { get => _bank.IsHomologacao ? "https://api.itau.com.br/sandbox/api/oauth/token" : _carteira.UrlOAuth; }
        /// <summary>
        /// Certificate service base; GenerateCertificate appends /solicitacao for a first issue and
        /// /renovacao for a renewal.
        /// </summary>
        private string urlCertificado { get => "https://sts.itau.com.br/seguranca/v1/certificado"; }
        private string url { get => _bank.IsHomologacao ? "https://api.itau.com.br/sandbox/pix_recebimentos/v2" : _carteira.Url; }

        private X509Certificate2 certificado
        {
            get
            {
                // Each read converts the stored bytes and password through ToX509Certificate2; the
                // result is null without a wallet or account.
                if(_carteira?.ContaCorrente is not null)
                    return _carteira.ContaCorrente.DigitalCertificate.ToX509Certificate2(_carteira.ContaCorrente.DigitalCertificateSenha);

                return null;
            }
        }
        #endregion ATRIBUTOS

        #region CONSTRUTOR
        /// <summary>
        /// Construtor...
        /// </summary>
        /// <param name="objParams"></param>
        public BancoItau(ProxyParametro objParams)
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
        public BancosEnum id { get => BancosEnum.Banco_Itau_341; }
        /// <summary>
        /// Logo Banco em Base64.
        /// </summary>
        public byte[] Imagem { get => id.GetImage(); }
        public StatusPixEnum statusRemocao { get => StatusPixEnum.REMOVIDO_USUARIO_RECEBEDOR; }
        #endregion PROPRIEDADES

        #region METODOS para as classes...
        /// <summary>
        /// The reply from either branch lands in the wallet's CertificateCrtReceive, and the
        /// closing check validates it.
        /// </summary>
        public void GenerateCertificate()
        {
            // In homologation nothing happens.
            if (!_bank.IsHomologacao)
            {
                var webHelper = new RestHelper(_bank);

                // Without a stored certificate there must be a signing request to send; otherwise
                // the call fails here.
                if (certificado is null && string.IsNullOrEmpty(_carteira?.CertificateSignRequest))
                    throw new InvalidOperationException("Certificado não encontrado, nem assinatura para CRIAR DINAMICAMENTE!\nFavor Reiniciar App...");

                // First issue: the signing request is posted as text to /solicitacao, with the
                // wallet's ClientApplicationPix as the Bearer value instead of an OAuth token and
                // with no client certificate.
                if (certificado is null && !string.IsNullOrEmpty(_carteira?.CertificateSignRequest))
                    _carteira.CertificateCrtReceive = webHelper.WsRequestObj<string, string>
                    (
                        verb: VerbsEnum.Post,
                        uri: $"{urlCertificado}/solicitacao",
                        content: ContentTypeWsEnum.Txt,
                        body: _carteira.CertificateSignRequest,
                        headers: new Dictionary<string, string>() { { "Authorization", $"Bearer {_carteira.ContaCorrente.ClientApplicationPix}" } }
                    );

                else if(certificado is not null && _carteira.IsCertificateRenew)
                {
                    // Renewal: fetches an OAuth token using the current certificate, then posts
                    // the signing request to /renovacao on a request that carries that
                    // certificate.
                    var headers = GetCredentials();
                    var wrq = WebRequest.CreateHttp($"{urlCertificado}/renovacao");
                    if (certificado is not null)
                        wrq.ClientCertificates.Add(certificado);

                    _carteira.CertificateCrtReceive = webHelper.WsRequest<string, string>
                    (
                        webRequest: wrq,
                        verb: VerbsEnum.Post,
                        content: ContentTypeWsEnum.Txt,
                        body: _carteira.CertificateSignRequest,
                        headers
                    );
                }

                // A non-empty reply must start with Secret:; otherwise the exception shows the
                // bank's reply. When neither branch ran, the earlier stored value is checked the
                // same way.
                if (!string.IsNullOrEmpty(_carteira.CertificateCrtReceive) && !_carteira.CertificateCrtReceive.StartsWith("Secret:"))
                    throw new InvalidOperationException($"Solicitação de certificado ao banco ITAU incorreto, favor solicitar como:\n" +
                        $"    * Utilizando o fluxo de autenticacao autenticação client credentials e mTLS.\n" +
                        $"\nAssinatura ITAU Retornado: \n{_carteira.CertificateCrtReceive}");
            }
        }
        /// <summary>
        /// Checa se o Banco possui um certificado ativo?
        /// </summary>
        /// <returns></returns>
        public bool IsLiberado() => _carteira is not null;
        /// <summary>
        /// Error bodies are returned unchanged.
        /// </summary>
        public string MessageError(string message) => message;
        /// <summary>
        /// Metodo que cria os cabeçalhos e configurações de cada Bind....
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HttpWebRequest WsRequest<TResp, TReq>(object value)
        {
            // The token comes first; the same headers then go both to FormatParameters and onto
            // the request.
            var headers = GetCredentials();
            if (headers is null)
                throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");

            var wrq = WebRequest.CreateHttp(UrlServices<TReq>(value, headers));

            if (headers is not null)
                foreach (var item in headers)
                    wrq.Headers.Add(item.Key, item.Value);

            // The certificate is attached only outside homologation, while GetCredentials attaches
            // it whenever one exists.
            if (!_bank.IsHomologacao && certificado is not null)
                wrq.ClientCertificates.Add(certificado);

            return wrq;
        }
        #endregion

        #region MÉTODOS AUXILIARES...
        private Dictionary<string, string> GetCredentials()
        {
            // The grant type travels in the body, so the URL is used without a query.
            var wrq = WebRequest.CreateHttp(url_OAuth);
            var webHelper = new RestHelper(_bank);

            if(certificado is not null)
                wrq.ClientCertificates.Add(certificado);

            // Client credentials go in the form body rather than in a Basic header.
            var body = new Dictionary<string, string>()
            {
                {"grant_type", "client_credentials" },
                {"client_id", client_id },
                {"client_secret", client_secret },
            };

            // Fixed flow and correlation IDs. They go out with the token request, and because this
            // dictionary is returned, with every service request too.
            var headers = new Dictionary<string, string>() { { "x-itau-flowID", "1" }, { "x-correlationID", "2" } };
            var resp = webHelper.WsPixRequest<Credenciais, Credenciais>
            (
                webRequest: wrq,
                uri: null,
                content: ContentTypeWsEnum.UrlEncoded,
                headers: headers,
                body: body,
                logMode: false
            );

            // These are added only after the token call, so the token request carries just the two
            // ID headers. The returned set has four entries: both IDs, x-itau-apikey with
            // client_id, and the Bearer token.
            headers.Add("x-itau-apikey", client_id);
            headers.Add("Authorization", $"Bearer {resp.access_token}");

            return headers;
        }

        /// <summary>
        /// FormatParameters fills in the base URL; no developer key is appended for this bank.
        /// </summary>
        private string UrlServices<T>(object value, Dictionary<string, string> headers)
            => url.FormatParameters<T>(value, headers);
        #endregion METODOS AUXILIARES...
    }
}
