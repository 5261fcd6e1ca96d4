using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    /// <summary>
    /// Response to a refund request. It has the same fields as ConsultarDevolucaoResp, so changes
    /// to one likely apply to the other.
    /// </summary>
    public class SolicitarDevolucaoResp
    {
        /// <summary>Horario	String	Data e horário em que se deu a devolução</summary>
        [Required]
        public Horario horario { get; set; }

        /// <summary>Id	String	Identificador Único da devolução no Banco Central</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String id { get; set; }

        /// <summary>RtrId	String	Identificador único da devolução definido pelo cliente recebedor, construído com o SPI.</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String rtrId { get; set; }

        /// <summary>Status	String	Status da movimentação.</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public StatusDevolucaoEnum? status { get; set; }

        /// <summary>Valor	String	Valor do pagamento efetuado com o PIX.</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public String valor { get; set; }
    }

}
