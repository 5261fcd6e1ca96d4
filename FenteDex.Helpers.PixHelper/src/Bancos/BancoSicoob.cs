/*
 * Implements IBanco for Sicoob's Pix API: it picks the Sicoob Pix wallet from the parameters and
 * builds authenticated HttpWebRequest objects that it returns unsent. WsRequest first calls
 * GetCredentials, which posts a client-credentials form (client id, secret and a scope taken from
 * the request type TReq) to the OAuth URL and turns the returned access_token into a Bearer
 * header. It then formats the service URL and copies that header onto the new request. When
 * IsHomologacao is false, ids, secrets, URLs and the Pix key come from the wallet; otherwise fixed
 * sandbox values are used. The wallet account's client certificate, when present, is attached to
 * both the token request and the service request.
 */
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Helpers.PixHelper.Bancos.Recebidos;
using FenteDex.Helpers.PixHelper.Miscellaneous;
using FenteDex.Library;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Interfaces.Bancos;
using FenteDex.Library.Pay.Proxies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace FenteDex.Helpers.PixHelper.Bancos
{
    /// <see cref="https://developers.sicoob.com.br/portal/documentacao/apis/pix/api_pix_2.0"/>
    public class BancoSicoob : IBanco
    {
        /// <summary>
        /// The IsHomologacao flag on these parameters decides, in each endpoint and credential
        /// property below, whether wallet values or sandbox values are used.
        /// </summary>
        private ProxyParametro _bank;
        /// <summary>
        /// Holds the first TechPay entry for instant payment with this bank's id, or null when
        /// TechPay is null or nothing matches. In production, every credential, URL and key
        /// property dereferences it.
        /// </summary>
        private ProxyCarteira _carteira;
        public BancoSicoob(ProxyParametro objParams)
        {
            _bank = objParams;
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pagamento_Instant && a.eBanco == this.id);
        }

        /// <summary>Identificação do banco</summary> 
        public BancosEnum id => BancosEnum.Sicoob;
        /// <summary>Imagem do banco</summary> 
        public byte[] Imagem => BancosEnum.Sicoob.GetImage();
        /// <summary>
        /// Removal status this class reports for Sicoob; BancoSicredi returns
        /// REMOVIDA_PELO_USUARIO_RECEBEDOR instead.
        /// </summary>
        public StatusPixEnum statusRemocao => StatusPixEnum.REMOVIDA;



        /// <summary>Endereço no banco para envio</summary>
        private string client_id => _bank.IsHomologacao == false ?
            //produção
            _carteira.ContaCorrente.ClientIdPix :
            //homologação
            "SANDBOX_CLIENT_ID";
        private string client_secret => _bank.IsHomologacao == false ?
            //produção
            _carteira.ContaCorrente.ClientSecretPix :
            //homologação
            "SANDBOX_CLIENT_SECRET";
        private string url_OAuth => _bank.IsHomologacao == false ?
            //produção
            _carteira.UrlOAuth :
            //homologação
            "https://api-homol.sicoob.com.br/cooperado/pix/token";
        private string url => _bank.IsHomologacao == false ?
            //produção
            _carteira.Url :
            //homologação
            "https://api-homol.sicoob.com.br/cooperado/pix/api/v2";

        //Chave da recebedora
        public string chaveDict => _bank.IsHomologacao == false ?
            //produção
            _carteira.ChaveDict :
            //homologação
            chave_dict_homolog;
        private string chave_dict_homolog => "teste-api-pix@sicoob.com.br";
        //Caminho e Senha do certificado
        private X509Certificate2 certificado => _carteira?.ContaCorrente?.DigitalCertificate.ToX509Certificate2(_carteira.ContaCorrente.DigitalCertificateSenha);
        public void GenerateCertificate()
        {
        }

        /// <summary>
        /// True only when the constructor found a matching wallet; production property reads need
        /// that wallet.
        /// </summary>
        public bool IsLiberado() => _carteira != null;
        public string MessageError(string message) => message;
        /// <summary>
        /// Every call asks for a fresh OAuth token before building the request, so no token is kept
        /// between calls.
        /// </summary>
        public HttpWebRequest WsRequest<TResp, TReq>(object value)
        {
            var credentials = GetCredentials<TReq>(value);
            if (credentials == null)
                throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");

            // The URL is built after the token because the credential headers are passed to the
            // URL formatter along with the value.
            string url = UrlServices<TReq>(value, credentials);
            var req = WebRequest.CreateHttp(url);
            foreach (var item in credentials)
            {
                req.Headers.Add(item.Key, item.Value);
            }
            // certificado is rebuilt from the stored certificate and its password on every read,
            // so this check and the Add each create one. It is null when the wallet or its account
            // is missing, and then no client certificate is sent.
            if (certificado != null)
                req.ClientCertificates.Add(certificado);
            return req;
        }

        /// <summary>
        /// Posts the four form fields through RestHelper as PostForm and reads the answer as
        /// Credenciais. Because the scope comes from TReq, each request type can ask for its own
        /// scope.
        /// </summary>
        private Dictionary<String, String> GetCredentials<TReq>(object value)
        {
            var req = WebRequest.CreateHttp(url_OAuth);
            if (certificado != null)
                req.ClientCertificates.Add(certificado);
            Dictionary<string, string> parametros = new Dictionary<string, string>()
                {
                    { "grant_type" , "client_credentials" },
                    { "client_id" , client_id },
                    { "client_secret" , client_secret },
                    { "scope" , typeof(TReq).GetAtrScope() },
                };
            object tokenEncript = new RestHelper(_bank).WsPixRequest<Credenciais, Credenciais>(req, ContentTypeWsEnum.PostForm, null, null, parametros);

            // Returns only the Authorization header: for example, access_token abc becomes "Bearer
            // abc".
            return new Dictionary<string, string>()
            {
                {"Authorization", "Bearer " + (tokenEncript as Credenciais).access_token}
            };
        }
        /// <summary>
        /// Hands the base url, the request object and the headers to property.FormatParameters. In
        /// homologation the base is the Sicoob sandbox v2 path.
        /// </summary>
        public string UrlServices<T>(object value, Dictionary<string, string> headers) => property.FormatParameters<T>(url, value, headers);
    }
}
