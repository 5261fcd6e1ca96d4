/*
 * Carries a company's settings as plain settable properties with no logic: identity and contact
 * fields, certificate bytes and password, logo bytes, point-of-sale and automation options, and
 * flags that allow sales when stock is zero. Each property starts at its type's default, so
 * strings and byte arrays are null and flags are false until set.
 */
using System;

namespace FenteDex.Library.Pay.Proxies
{
    /// <summary>
    /// Classe de Proxy de corte para carregar apenas os valores das properties
    /// necessarios na tela de configuração para o usuário postos
    /// </summary>
    public class ProxyEmpresa
    {
        /// <summary>
        /// Id stays Guid.Empty until it is assigned.
        /// </summary>
        public Guid Id { get; set; }

        public string CNPJ { get; set; }

        public string Cidade { get; set; }

        public string CRT { get; set; }

        public byte[] DigitalCertificate { get; set; }

        public string DigitalCertificateSenha { get; set; }

        public string Email { get; set; }

        public string IdModeloAutomacao { get; set; }

        public int IdPdv { get; set; }

        public bool IsAutomacao { get; set; }

        public bool IsPermiteNFCeParaPJ { get; set; }

        public int LastUpdateID { get; set; }

        public byte[] Logotipo { get; set; }

        public string MultiCaixaTurnos { get; set; }

        public string NumeroTelefone { get; set; }

        public string RazaoSocial { get; set; }

        public string TerminalImpressao { get; set; }

        public string TipoVendaCombustivel { get; set; }

        public string UF { get; set; }

        public bool VersaoConveniencia { get; set; }

        public bool VenderCombustívelEstoqueZerado { get; set; }

        public bool VenderProdutoEstoqueZerado { get; set; }

    }
}
