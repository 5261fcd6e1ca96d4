namespace FenteDex.Helpers.PixHelper.Bancos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using FenteDex.Helpers.PixHelper.Miscellaneous;
    using FenteDex.Library.Pay.Commons.Extensions;
    using FenteDex.Library.Pay.Enumerators;
    using FenteDex.Library.Pay.Interfaces.Bancos;
    using FenteDex.Library.Pay.Proxies;

    /// <summary>
    /// Adapter with no addresses or credentials yet; it cannot build service requests.
    /// </summary>
    public class BancoCaixa : IBanco
    {
        private ProxyParametro _bank;
        private ProxyCarteira _carteira;

        #region ATRIBUTOS
        /// <summary>
        /// Test mode uses empty values, and production addresses are empty too, so only IsLiberado
        /// and the key lookup do real work.
        /// </summary>
        private string chave_dict_homolog { get => ""; }
        public string chaveDict { get => _bank.IsHomologacao ? chave_dict_homolog : _carteira.ChaveDict; }
        private string client_id { get => _bank.IsHomologacao ? "" : _carteira.ContaCorrente.ClientIdPix; }
        private string client_secret { get => _bank.IsHomologacao ? "" : _carteira.ContaCorrente.ClientSecretPix; }

        /// <summary>
        /// Both branches are empty, so UrlAuth yields only the query string.
        /// </summary>
        private string url_OAuth { get => _bank.IsHomologacao ? "" : ""; }
        private string url { get => _bank.IsHomologacao ? "" : ""; }
        #endregion ATRIBUTOS

        #region CONSTRUTOR
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="objParams"></param>
        public BancoCaixa(ProxyParametro objParams)
        {
            _bank = objParams;
            // Same lookup rule as the other banks: the first Pix wallet for this bank, or null.
            _carteira = _bank.TechPay?.FirstOrDefault(a => a.eOperadora == OperadorasEnum.Pix && a.eBanco == id);
        }
        #endregion CONSTRUTOR

        #region PROPRIEDADES - Observação: Somente o Banco que utiliza os valores podem retornar.
        /// <summary>
        /// Controle de função do Banco, varia de Banco para Banco...
        /// </summary>
        public BancosEnum id { get => BancosEnum.Banco_Caixa_104; }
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
            // Bank replies are passed through unchanged.
            return message;
        }

        /// <summary>
        /// Metodo que cria os cabeçalhos e configurações de cada Bind....
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public HttpWebRequest WsRequest<TResp, TReq>(object value) => throw new NotSupportedException();
        public void GenerateCertificate() { }

        /// <summary>
        /// Builds an address here, but WsRequest throws before any call.
        /// </summary>
        private string UrlAuth<T>() => $"{url_OAuth}?grant_type=client_credentials&scope={typeof(T).GetAtrScope()}";

        private string UrlServices<T>(object value, Dictionary<string, string> headers)
            => url.FormatParameters<T>(value, headers);
        #endregion
    }
}
