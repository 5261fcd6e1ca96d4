using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    /// <see cref="https://developers.itau.com.br/api-reference/private/cobrancas_pix_private/v2_pix_{e2eid}_devolucao_{id}_getAparelhoCob/"/>
    [Wallet(ServicesEnum.DEVOLUCAO_REQ, scope = "pix.read", verb = VerbsEnum.GET, prametersUrl = "/pix/{e2eid}/devolucao/{id}")]
    public class ConsultarDevolucaoReq  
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

        /// <summary>Id do devolução</summary>
        [Required]
        [Parameters(ParametersEnum.Url)]
        public String id { get; set; }

    }
}
