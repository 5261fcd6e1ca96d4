/*
 * Holds one received Pix as deserialized: its end-to-end id, time, amount, payer data, an optional
 * txid and any devoluções listed with it.
 */
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    public class ConsultarPixResp
    {
        /// <summary>
        /// Stays null when the JSON carries no devolucoes array, so callers must check it before
        /// iterating.
        /// </summary>
        public Devolucao[] devolucoes { get; set; }

        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String endToEndId { get; set; }

        /// <summary>
        /// A plain nullable DateTime, unlike the Horario object in the devolução responses; null
        /// when the JSON has no time.
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public DateTime? horario { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String infoPagador { get; set; }

        public EntidadePix pagador { get; set; }

        /// <summary>
        /// Optional, unlike endToEndId, so it may be null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String txid { get; set; }

        /// <summary>
        /// The amount is kept as the JSON's text rather than parsed into a number.
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String valor { get; set; }
    }

}
