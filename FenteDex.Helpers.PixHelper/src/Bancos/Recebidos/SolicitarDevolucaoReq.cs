using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    /// <see cref="https://developers.itau.com.br/api-reference/private/cobrancas_pix_private/v2_pix_{e2eid}_devolucao_{id}_getAparelhoCob/"/>
    [Wallet(ServicesEnum.SOLICITARDEVOLUCAO_REQ, scope = "pix.write", verb = VerbsEnum.PUT, prametersUrl = "/pix/{e2eid}/devolucao/{id}")]
    public class SolicitarDevolucaoReq 
    {
        //seguranca
        /// <summary>client_id da requisição</summary>
        [DefaultValue("")]
        [Parameters(ParametersEnum.Header)]
        public String client_id { get; set; }

        /// <summary>E2eid do envio da cobranca</summary>
        [Required]
        [Parameters(ParametersEnum.Url)]
        public String e2eid { get; set; }

        /// <summary>Id da devolução</summary>
        [Required]
        [Parameters(ParametersEnum.Url)]
        public String id { get; set; }

        /// <summary>Valor da devolução, enviado no corpo da requisição</summary>
        [DefaultValue("")]
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Parameters(ParametersEnum.Body)]
        public String valor { get; set; }
    }
}
