/*
 * Implements IBanco for Sicredi's Pix API with the same request flow as BancoSicoob but a
 * different token call. WsRequest gets a Bearer header from GetCredentials, formats the service
 * URL for the request type, adds the header and, when available, the wallet's client certificate,
 * then returns the request unsent. The token call sends client id and secret in a Basic
 * Authorization header and puts grant_type and scope in the OAuth URL's query string instead of
 * form fields. Production reads credentials, URLs and the Pix key from the wallet matched in the
 * constructor; homologation uses fixed sandbox values.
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
    public class BancoSicredi : IBanco
    {
        private ProxyParametro _bank;
        /// <summary>
        /// Holds the first TechPay entry for instant payment with the Sicredi id, or null. In
        /// production, chaveDict, the credentials and both URLs dereference it.
        /// </summary>
        private ProxyCarteira _carteira;
        /// <summary>Chave da recebedora </summary>
        public string chaveDict => _bank.IsHomologacao == false ?
            //produção
            _carteira.ChaveDict :
            //homologação
            chave_dict_homolog;
        /// <summary>Identificação do banco</summary> 
        public BancosEnum id => BancosEnum.Sicredi;
        /// <summary>Imagem do banco</summary> 
        public byte[] Imagem => BancosEnum.Sicredi.GetImage();
        /// <summary>
        /// Removal status reported for Sicredi; BancoSicoob returns REMOVIDA here.
        /// </summary>
        public StatusPixEnum statusRemocao => StatusPixEnum.REMOVIDA_PELO_USUARIO_RECEBEDOR;

        //Endereço no banco para envio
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
            "https://api-pix-h.sicredi.com.br/oauth/token";
        private string url => _bank.IsHomologacao == false ?
            //produção
            _carteira.Url :
            //homologação
            "https://api-pix-h.sicredi.com.br/api/v2";
        //Chave da recebedora
        private string chave_dict_homolog => "12345678000195";
        //Caminho e Senha do certificado
        private X509Certificate2 certificado => _carteira?.ContaCorrente?.DigitalCertificate.ToX509Certificate2(_carteira.ContaCorrente.DigitalCertificateSenha);

        /// <summary>
        /// Runs the same wallet lookup as BancoSicoob, matching on this class's own id.
        /// </summary>
        public BancoSicredi(ProxyParametro objParams)
        {
            _bank = objParams;
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pagamento_Instant && a.eBanco == this.id);
        }
        public void GenerateCertificate()
        {
        }

        /// <summary>
        /// True only when a matching wallet was found, which production property reads require.
        /// </summary>
        public bool IsLiberado() => _carteira != null;
        public string MessageError(string message) => message;
        /// <summary>
        /// Each call requests a new token first, so every service request costs one OAuth round
        /// trip.
        /// </summary>
        public HttpWebRequest WsRequest<TResp,TReq>(object value) 
        { 
            var credentials = GetCredentials<TReq>(value);
            if (credentials == null)
                throw new InvalidOperationException("Não foi possivel obter as credenciais de autenticação!");
            
            var url = UrlServices<TReq>(value, credentials);
            var req = WebRequest.CreateHttp(url);
            foreach (var item in credentials)
            {
                req.Headers.Add(item.Key, item.Value);
            }
            // certificado is rebuilt on each read and is null without a wallet account; in that
            // case the request goes out without a client certificate.
            if (certificado != null)
                req.ClientCertificates.Add(certificado);
            return req;
        }

        /// <summary>
        /// Gets the token through RestHelper as PostForm and reads the answer as Credenciais.
        /// Unlike Sicoob, it passes no form parameters, and the credentials travel only in the
        /// Basic header.
        /// </summary>
        private Dictionary<String, String> GetCredentials<TReq>(object value)
        {
            var req = WebRequest.CreateHttp(UrlAuth<TReq>());
            if (certificado != null)
                req.ClientCertificates.Add(certificado);
            
            // The value is client_id and client_secret joined by a colon, for example "id:secret",
            // and passed through Credenciais.Base64Encode.
            Dictionary<string, string> basicHeaders = new Dictionary<string, string>()
            {
                {"Authorization", "Basic " + Credenciais.Base64Encode(client_id + ":" + client_secret)}
            };
            object tokenEncript = new RestHelper(_bank).WsPixRequest<Credenciais, Credenciais>(req, ContentTypeWsEnum.PostForm, null, basicHeaders, null);
            
            // Only the Bearer header is returned, and WsRequest copies it onto the service
            // request.
            return new Dictionary<string, string>()
            {
                {"Authorization", $"Bearer {(tokenEncript as Credenciais).access_token}"}
            };
        }
        private string UrlAuth<T>() => $"{url_OAuth}?grant_type=client_credentials&scope={typeof(T).GetAtrScope()}";
        /// <summary>
        /// Passes the base url, the value and the Bearer headers to property.FormatParameters. It
        /// is private here, while in BancoSicoob it is public.
        /// </summary>
        private string UrlServices<T>(object value, Dictionary<string, string> headers) => property.FormatParameters<T>(url, value, headers);
    }
}
