/*
 * Builds authenticated HTTP requests for the Banco do Brasil Pix API from the parameter object
 * given to the constructor. The constructor picks this bank's Pix wallet, and each credential and
 * URL getter returns either a fixed homologation value or that wallet's value, depending on
 * IsHomologacao. WsRequest first calls GetCredentials, which fetches an OAuth token with Basic
 * client credentials. It then builds the service URL with the developer key appended, adds the
 * Bearer header and, when the base URL does not end in v1, the client certificate. MessageError
 * turns the bank's JSON error bodies into readable lines.
 */
namespace FenteDex.Helpers.PixHelper.Bancos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using Newtonsoft.Json;
    using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
    using FenteDex.Helpers.PixHelper.Miscellaneous;
    using FenteDex.Library.Enumerations;
    using FenteDex.Library.Pay.Commons.Extensions;
    using FenteDex.Library.Pay.Enumerators;
    using FenteDex.Library.Pay.Interfaces.Bancos;
    using FenteDex.Library.Pay.Proxies;

    /// <summary>
    /// https://apoio.developers.bb.com.br/referency/post/602a45c92a2a720012217d57#default:1
    /// </summary>
    /// <summary>
    /// https://apoio.developers.bb.com.br/referency/post/6017ae707e151f0012b0fb9e
    /// </summary>
    public class BancoBrasil : IBanco
    {
        /// <summary>
        /// Parameters given to the constructor; IsHomologacao on it chooses between built-in
        /// homologation values and wallet values in every getter below.
        /// </summary>
        private ProxyParametro _bank;
        /// <summary>
        /// Pix wallet for this bank, or null when the parameters hold none. IsLiberado reports
        /// exactly that, and the production branches of the getters dereference it.
        /// </summary>
        private ProxyCarteira _carteira;

        #region ATRIBUTOS
        private string chave_dict_homolog { get => "testqrcode01@bb.com.br"; }
        /// <summary>
        /// Homologation uses the fixed key; production uses the wallet's key and so needs a wallet.
        /// </summary>
        public string chaveDict { get => _bank.IsHomologacao ? chave_dict_homolog : _carteira.ChaveDict; }
        private string client_id { get => _bank.IsHomologacao ? "<CLIENT_ID_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientIdPix; }
        private string client_secret { get => _bank.IsHomologacao ? "<CLIENT_SECRET_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientSecretPix; }
        /// <summary>
        /// UrlServices sends this key as the gw-dev-app-key query parameter of every service URL,
        /// not as a header.
        /// </summary>
        private string developer_application_key { get => _bank.IsHomologacao ? "<DEVELOPER_APPLICATION_KEY_HOMOLOGACAO>" : _carteira.ContaCorrente.ClientApplicationPix; }

        /// <summary>
        /// Token endpoint; UrlAuth appends grant_type and the request type's scope to it.
        /// </summary>
        private string url_OAuth { get => _bank.IsHomologacao ? "https://oauth.hm.bb.com.br/oauth/token" : _carteira.UrlOAuth; }
        /// <summary>
        /// Service base URL; in WsRequest, how it ends also decides whether the client certificate
        /// is attached.
        /// </summary>
        private string url { get => _bank.IsHomologacao ? "https://api.hm.bb.com.br/pix/v1" : _carteira.Url; }

        /// <summary>
        /// Taken from the Pix wallet _carteira.
        /// </summary>
        private X509Certificate2 certificado
        {
            get
            {
                // Each read builds a new, exportable instance from the account's stored
                // certificate bytes and password.
                if (_carteira?.ContaCorrente is not null)
                    return new X509Certificate2(
                        _carteira.ContaCorrente.DigitalCertificate,
                        _carteira.ContaCorrente.DigitalCertificateSenha,
                        X509KeyStorageFlags.Exportable
                    );

                // No wallet or account means no certificate, and WsRequest then skips attaching
                // one.
                return null;
            }
        }
        #endregion ATRIBUTOS

        #region CONSTRUTOR
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="objParams"></param>
        public BancoBrasil(ProxyParametro objParams)
        {
            _bank = objParams;
            // Takes the first wallet entry whose operator is Pix and whose bank is this class's
            // id; stays null when TechPay is null or nothing matches.
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pix && a.eBanco == id);
        }
        #endregion CONSTRUTOR

        #region PROPRIEDADES - Observação: Somente o Banco que utiliza os valores podem retornar.
        /// <summary>
        /// Controle de função do Banco, varia de Banco para Banco...
        /// </summary>
        public BancosEnum id { get => BancosEnum.Banco_do_Brasil_001; }
        /// <summary>
        /// Logo Banco em Base64.
        /// </summary>
        public byte[] Imagem { get => id.GetImage(); }
        public StatusPixEnum statusRemocao { get => StatusPixEnum.REMOVIDO_USUARIO_RECEBEDOR; }
        #endregion PROPRIEDADES

        #region METODOS para as classes...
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
        public string MessageError(string message)
        {
            // Both parse attempts below write into this builder, so their lines end up in one
            // result.
            var stg = new StringBuilder();

            try
            {
                // First shape: an object with an erros array. Each entry prints code, message and
                // occurrence, then a blank line; versao is not printed.
                var erros = JsonConvert.DeserializeObject<ListagemErros>(message);
                if (erros?.erros is not null)
                {
                    foreach (var erro in erros.erros)
                    {
                        stg.AppendLine("Codigo Status: " + erro.codigo);
                        stg.AppendLine("Mensagem: " + erro.mensagem);
                        stg.AppendLine("Ocorrência: " + erro.ocorrencia);
                        stg.AppendLine();
                    }
                }
            }
            catch { /*NÃO ESPECIFICO*/}

            // Second shape: one object with statusCode, error and message. It runs whether or not
            // the first attempt succeeded.
            try
            {
                var erro = JsonConvert.DeserializeObject<ErroDefault>(message);
                if (erro is not null)
                {
                    stg.AppendLine("Codigo Status: " + erro.statusCode);
                    stg.AppendLine("Erro: " + erro.error);
                    stg.AppendLine("Mensagem: " + erro.message);
                    stg.AppendLine();
                }
            }
            catch { /*NÃO ESPECIFICO*/}

            // When the message is not JSON, both attempts throw and are swallowed, so the result
            // is an empty string.
            return stg.ToString();
        }

        /// <summary>
        /// Metodo que cria os cabeçalhos e configurações de cada Bind....
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HttpWebRequest WsRequest<TResp, TReq>(object value)
        {
            // The token comes first because its Bearer header is both passed to FormatParameters
            // when the URL is built and added to the request.
            var headers = GetCredentials<TReq>(value);
            if (headers is null)
                throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");

            var wrq = WebRequest.CreateHttp(UrlServices<TReq>(value, headers));
            // The certificate is attached only when the base URL does not end in v1. The
            // homologation URL ends in /pix/v1, so homologation requests go without it.
            if (!url.EndsWith("v1") && certificado is not null)
                wrq.ClientCertificates.Add(certificado);

            if (headers is not null)
                foreach (var item in headers)
                    wrq.Headers.Add(item.Key, item.Value);

            return wrq;
        }
        /// <summary>
        /// Nothing to generate for this bank; the certificate comes from the wallet.
        /// </summary>
        public void GenerateCertificate() { }

        /// <summary>
        /// The query puts whatever typeof(T).GetAtrScope() returns after scope=, so for a scope S:
        /// url_OAuth?grant_type=client_credentials&amp;scope=S.
        /// </summary>
        private string UrlAuth<T>() => $"{url_OAuth}?grant_type=client_credentials&scope={typeof(T).GetAtrScope()}";

        private string UrlServices<T>(object value, Dictionary<string, string> headers)
        {
            // FormatParameters fills in the base URL from the value and headers. A null result
            // becomes empty, and every paginacao. prefix is removed, so ?paginacao.x=1 becomes
            // ?x=1.
            var urlServico = (url.FormatParameters<T>(value, headers) ?? string.Empty).Replace("paginacao.", string.Empty);
            // The developer key is appended last, after ? when there is no query yet and after &
            // otherwise. Example: base/cob?x=1 becomes base/cob?x=1&gw-dev-app-key=K.
            return urlServico + (urlServico.Contains("?") ? "&" : "?") + $"gw-dev-app-key={developer_application_key}";
        }
        #endregion

        #region MÉTODOS AUXILIARES...
        /// <summary>
        /// Only TReq matters here, through the scope in UrlAuth; value is not read.
        /// </summary>
        private Dictionary<string, string> GetCredentials<TReq>(object value)
        {
            var wrq = WebRequest.CreateHttp(UrlAuth<TReq>());
            var webHelper = new RestHelper(_bank);

            // The token request has no body, is form-encoded, carries a Basic header with the
            // Base64 of client_id:client_secret, and runs with logging off.
            var resp = webHelper.WsPixRequest<Credenciais, Credenciais>
            (
                webRequest: wrq,
                uri: null,
                content: ContentTypeWsEnum.UrlEncoded,
                headers: new Dictionary<string, string>() { { "Authorization", $"Basic {Credenciais.Base64Encode($"{client_id}:{client_secret}")}" } },
                body: null,
                logMode: false
            );

            // Only access_token is used from the response; the result holds just the Bearer
            // header.
            return new Dictionary<string, string>() { { "Authorization", $"Bearer {resp.access_token}" } };
        }
        #endregion METODOS AUXILIARES...

        #region CLASSES AUXILIARES...
        /// <summary>
        /// Target of the single-error JSON shape read by MessageError.
        /// </summary>
        class ErroDefault
        {
            public string statusCode { get; set; }
            public string error { get; set; }
            public string message { get; set; }
        }
        /// <summary>
        /// Wrapper for the list-of-errors shape; erros maps the JSON array.
        /// </summary>
        class ListagemErros { public Erros[] erros { get; set; } }
        class Erros
        {
            public string codigo { get; set; }
            public string versao { get; set; }
            public string mensagem { get; set; }
            public string ocorrencia { get; set; }
        }
        #endregion
    }
}
