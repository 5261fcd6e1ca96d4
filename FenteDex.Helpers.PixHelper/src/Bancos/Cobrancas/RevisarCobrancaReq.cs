/*
 * Describes the request for revising a Pix charge. The class attribute ties it to a PUT on
 * /cob/{txtid} with the cob.read and cob.write scopes. Each property's Parameters tag says whether
 * the value goes in a header, in the URL or on its own. The status is set as an enum through
 * eStatus and sent as text through status.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Bancos.Cobrancas {
    [Wallet(ServicesEnum.PIXBankWrap, prametersUrl = "/cob/{txtid}", scope = "cob.read cob.write",
        verb = VerbsEnum.Put)]

    public class RevisarCobrancaReq {
        /// <summary>
        /// Shared by eStatus, which writes it, and status, which reads it; until set it holds the
        /// enum's zero value.
        /// </summary>
        StatusPixEnum _eStatus;

        [Parameters(ParametersEnum.Alone)]
        public Calendario calendario { get; set; }

        /// <summary>
        /// With the empty-string default and both ignore rules, a null or empty key is left out of
        /// the JSON.
        /// </summary>
        [Parameters(ParametersEnum.Alone)] [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string chave { get; set; }

        /// <summary>
        /// Sent as a request header, not in the URL or with the other values.
        /// </summary>
        [Parameters(ParametersEnum.InHeader)] [DefaultValue("")]
        public string client_id { get; set; }

        [Parameters(ParametersEnum.Alone)]
        public EntidadePix devedor { get; set; }

        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Parameters(ParametersEnum.Alone)]
        public StatusPixEnum? eStatus {
            // A null assignment is dropped, so the last status set stays in place; with no getter
            // this property serves only as input for status.
            set {
                if (!value.HasValue)
                    return;
                _eStatus = value.Value;
            }
        }

        [Parameters(ParametersEnum.Alone)]
        public InformacaoAdicional[] infoAdicionais { get; set; }

        [Parameters(ParametersEnum.Alone)] [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string solicitacaoPagador { get; set; }

        [DefaultValue("")] [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)] [Parameters(ParametersEnum.Alone)]
        public string status => Enum.GetName(typeof(StatusPixEnum), _eStatus);

        /// <summary>
        /// Fills the URL placeholder; Required marks it as needed for the call.
        /// </summary>
        [Parameters(ParametersEnum.InUrl)] [Required]
        public string txtId { get; set; }

        [Parameters(ParametersEnum.Alone)]
        public Valor valor { get; set; }
    }
}
