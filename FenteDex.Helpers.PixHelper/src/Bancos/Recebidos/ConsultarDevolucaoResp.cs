/*
 * Holds the fields returned when a devolução is looked up: its id, rtrId, status, amount and time,
 * as Newtonsoft.Json deserializes them.
 */
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    public class ConsultarDevolucaoResp
    {
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String id { get; set; }

        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String rtrId { get; set; }

        /// <summary>
        /// Nullable, so a missing status stays null instead of turning into the enum's first value.
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public StatusDevolucaoEnum? status { get; set; }

        /// <summary>
        /// The amount stays the text string from the JSON; no number parsing happens here.
        /// </summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String valor { get; set; }

        /// <summary>
        /// A nested Horario object here, unlike the plain DateTime horario in ConsultarPixResp.
        /// </summary>
        [Required]
        public Horario horario { get; set; }
    }

}
