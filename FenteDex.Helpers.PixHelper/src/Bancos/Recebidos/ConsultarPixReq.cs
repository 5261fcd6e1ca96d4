using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    /// <see cref="https://www.bb.com.br/docs/pub/emp/empl/dwsempl/MTC5616DwsPagtoContaPix_SWAGGER.yaml"/>
    [Wallet(ServicesEnum.CONSULTAR_PIX_REQ, scope = "pix.read", verb = VerbsEnum.GET, prametersUrl = "/pix/{e2eid}")]
    public class ConsultarPixReq 
    {
        /// <summary>client_id da requisição</summary>
        [DefaultValue("")]
        [Parameters(ParametersEnum.Header)]
        public String client_id { get; set; }

        /// <summary>E2eid do envio da cobranca</summary>
        [Required]
        [Parameters(ParametersEnum.Url)]
        public String e2eid { get; set; }
    }

}
