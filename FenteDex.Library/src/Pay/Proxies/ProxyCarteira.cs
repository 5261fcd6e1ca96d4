using System;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Proxies
{
    /// <summary>
    /// Classe de Proxy de corte para carregar apenas os valores das properties
    /// necessarios na tela de configuração para o usuário postos
    /// </summary>
    public class ProxyCarteira
    {
        /// <summary>
        /// Empty string rather than null when no bank is set, so screens bound to this text never
        /// show null.
        /// </summary>
        public string Banco => eBanco?.GetPixEnumDescription() ?? string.Empty;

        public string ChaveDict { get; set; }

        public string CertificateCrtReceive { get; set; }

        public string CertificateSignRequest { get; set; }

        public ProxyContasCorrentes ContaCorrente { get; set; }

        /// <summary>
        /// Enumerador que representa bancos nacionais
        /// </summary>
        public BancosEnum? eBanco { get; set; }

        public string EnderecoWebHook { get; set; }

        /// <summary>
        /// Enum para informar qual operadora esta sendo utilizada
        /// </summary>
        public OperadorasEnum? eOperadora { get; set; }

        /// <summary>
        /// Tipo chave
        /// </summary>
        public ChaveEnum? eTipoChave { get; set; }

        public bool IsGenerateCertificate { get; set; }

        public bool IsCertificateRenew { get; set; }

        /// <summary>
        /// Same rule as Banco: an empty string when eOperadora is null.
        /// </summary>
        public string Operadora => eOperadora?.GetPixEnumDescription() ?? string.Empty;

        /// <summary>
        /// Empty string when eTipoChave is null.
        /// </summary>
        public string TipoChave => eTipoChave?.GetPixEnumDescription() ?? string.Empty;

        public string UrlOAuth { get; set; }

        public string Url { get; set; }
    }

    /// <summary>
    /// Bank-account settings used for instant payments. The client secret and certificate password
    /// are kept here as plain strings.
    /// </summary>
    public class ProxyContasCorrentes
    {
        public ProxyContasCorrentes()
        {

        }
        public string Agencia { get; set; }

        public string Banco { get; set; }

        public string ChavePix { get; set; }

        public string ClientIdPix { get; set; }

        public string ClientSecretPix { get; set; }
        public string ClientApplicationPix { get; set; }

        public string Codigo { get; set; }

        public string Conta { get; set; }

        public string DigitalCertificate { get; set; }

        public string DigitalCertificateExtension { get; set; }

        public string DigitalCertificateSenha { get; set; }
        /// <summary>
        /// Kept as a raw int instead of ChaveEnum, so an out-of-range value is never checked here.
        /// </summary>
        public int? TipoChavePix { get; set; }

        public string UrlWebHook { get; set; }

    }
}
