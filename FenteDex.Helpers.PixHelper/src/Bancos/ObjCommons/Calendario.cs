using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.ObjCommons
{
    /// <summary>Compilação dos dados de Cobranca PIX</summary>
    public class Calendario
    {
        /// <summary>Data e horário de criação da cobrança, no formato ISO 8601.</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public DateTime? criacao { get; set; }

        /// <summary>Tempo de vida da cobrança, especificado em segundos a partir da data de criação mais 30 dias.</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public int? expiracao { get; set; }
    }
}
