using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.ObjCommons
{
    /// <summary>Compilação dos dados de Cobranca PIX</summary>
    public class Cobranca
    {
        /// <summary>
        /// Validation attributes are only checked by code that runs DataAnnotations validation.
        /// Deserialization alone does not enforce them.
        /// </summary>
        [Required]
        public Calendario calendario { get; set; }

        /// <summary> Status do processamento da cobrança, com as situações abaixo possíveis:
        ///    ATIVA - Demonstra que o Bacen recebeu a requisição proveniente de integração da empresa com o PSP, traduzida como a formação do “QR Code”, então a Cobrança do cliente está aberta, aguardando Pagamento, visto ter data de expiração, e pode ser alterada.
        ///    CONCLUIDA - Representa a baixa da cobrança após o recebimento, sendo que o Status permanecerá CONCLUIDA ainda que a cobrança esteja vencida, a recorrência terminada ou a data de expiração atingida.
        ///    REMOVIDA_PELO_USUARIO_RECEBEDOR - Significa que a cobrança foi cancelada, então não existe a possibilidade de re-editar a cobrança. Demonstrando que a Cobrança do cliente foi finalizada com a remoção e poderá ser retirada do ar, em sua interface do PSP.
        ///    REMOVIDA_PELO_PSP - Corresponde a finalização da cobrança do cliente, motivada por uma análise de não passar na regra da CIP.É preciso respeitar o formato de data no ISO 8601</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public StatusPixEnum? status { get; set; }

        /// <summary>Representa o Identificador da cobrança no padrão Pix, minimo 26 e máximo de 35 caracteres</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String txid { get; set; }

        /// <summary>Chave Pix é uma forma fácil de identificar o recebedor da cobrança, sendo que podem ser utilizados os 4 tipos de chaves Pix (CPF, CNPJ, Telefone e e-mail).</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String chave { get; set; }

        /// <summary>
        /// The location is a string and is left out when it equals the default "".
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String location { get; set; }

        /// <summary>
        /// The amount is a nested object here, while the refund and payment responses carry it as a
        /// string.
        /// </summary>
        [Required]
        public Valor valor { get; set; }

        public EntidadePix devedor { get; set; }

        /// <summary>
        /// Nullable so a missing revision stays null rather than 0.
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public int? revisao { get; set; }

        /// <summary>
        /// Payments received for this charge. Null when none are returned.
        /// </summary>
        public PixRecebido[] pix { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String solicitacaoPagador { get; set; }

        /// <summary>
        /// Extra information entries. Null when the field is absent.
        /// </summary>
        public InformacaoAdicional[] infoAdicionais { get; set; }
    }
}
