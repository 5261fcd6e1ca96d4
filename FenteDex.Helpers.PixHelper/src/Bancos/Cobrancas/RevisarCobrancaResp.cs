/*
 * Holds the reply to a charge revision: the calendar, key, debtor, extra information, amount,
 * status, location and revision number the reply returns. Required marks the fields the reply is
 * expected to carry, and the JSON ignore rules skip null or default values when the object is
 * written back out.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Bancos.Cobrancas {
    public class RevisarCobrancaResp {
        [Required]
        public Calendario calendario { get; set; }

        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Required]
        public string chave { get; set; }

        public EntidadePix devedor { get; set; }

        public InformacaoAdicional[] infoAdicionais { get; set; }

        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Required]
        public string location { get; set; }

        /// <summary>
        /// Nullable, so a reply without a revision number leaves this null rather than zero.
        /// </summary>
        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Required]
        public int? revisao { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [DefaultValue("")]
        public string solicitacaoPagador { get; set; }

        /// <summary>
        /// Read as the enum itself, whereas the request sends a name string; null when the reply
        /// has no status.
        /// </summary>
        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Required]
        public StatusPixEnum? status { get; set; }

        /// <summary>
        /// Spelled txid here while the request uses txtId, so each binds to JSON under its own
        /// spelling.
        /// </summary>
        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Required]
        public string txid { get; set; }

        [Required]
        public Valor valor { get; set; }
    }
}
