using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa parte da tabela ContaCorrente no banco de dados SQlServe 
    /// </summary>
    public class ContaCorrentePix
    {
        /// <summary>
        /// Numero da conta corrente que esta relacionado ao documento financeiro. A conta corrente é o local que será realizado as movimentanções da entidade
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Número da agência da conta/entidade
        /// </summary>
        public string Agencia { get; set; }

        /// <summary>
        /// Número do banco da conta/entidade
        /// </summary>
        public string Banco { get; set; }

        /// <summary>
        /// Certificado PIX (caminho do arquivo ou conteúdo)
        /// </summary>
        [Display(Name = "Certificado Digital PIX")]
        public string CertificadoDigitalPix { get; set; }

        /// <summary>
        /// Conta utilizada para realizar uma movimentação caso a origem do documento financeiro seja o caixa PDV, recisões ou outra origem que integre com a forma de pagamento.
        /// </summary>
        public string Conta { get; set; }

        /// <summary>
        /// Extensão do certificado digital
        /// </summary>
        [Display(Name = "Extensão do Certificado")]
        public string CertificadoDigitalPixExtensao { get; set; }

        /// <summary>
        /// Senha do certificado digital
        /// </summary>
        [Display(Name = "Senha do Certificado Digital")]
        public string CertificadoDigitalPixSenha { get; set; }
        /// <summary>
        /// Chave utilizada para gerar o pix
        /// </summary>
        [Display(Name = "Chave")]
        [JsonIgnore]
        public string ChavePix { get; set; }
        /// <summary>
        /// client_application do pix
        /// </summary>
        [Display(Name = "Cliente application PIX")]
        public string ClientApplicationPix { get; set; }

        /// <summary>
        /// Client ID do pix
        /// </summary>
        [Display(Name = "Cliente ID PIX")]
        public string ClientIdPix { get; set; }

        /// <summary>
        /// Client Secret do pix 
        /// </summary>
        [Display(Name = "Cliente secret PIX")]
        public string ClientSecretPix { get; set; }

        /// <summary>
        /// Enum do tipo da chave do PIX (aleatória, CPF, CNPJ, Email, Celular)
        /// </summary>
        [Display(Name = "Tipo de chave")]
        public int TipoChavePix { get; set; }
    }
}
