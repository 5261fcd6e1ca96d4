using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;
namespace FenteDex.Helpers.PixHelper.Bancos.Notificacoes {
	/// <summary>
	/// Requisição para Cancelar Webhook do Pix
	/// </summary>
	[WalletAttribute(ServicesEnum.TecbanCancelarWebhook, verb = VerbsEnum.DELETE, prametersUrl = "/webhook/{chave}", scope = "webhook.read webhook.write")]
	public class CancelarWebhook {

		/// <summary>
		/// Id do cliente (gerado pelo Pix)
		/// </summary>
		[Parameters(ParametersEnum.CLIENTID)]
		[DefaultValue("")]
		public string client_id { get; set; }

		/// <summary>
		/// Chave do webhook (ex: email, telefone, aleatoria etc)
		/// </summary>
		[Parameters(ParametersEnum.PATH)]
		[Required()]
		public string chave { get; set; }
	}

	/// <summary>
	/// PUT request that registers webhookUrl for the key given by chave. The client_id and chave
	/// properties are routed by their Parameters attributes, so only webhookUrl is tagged BODY. An
	/// empty or null webhookUrl is omitted by the JsonProperty settings, leaving no URL in the
	/// body.
	/// </summary>
	[WalletAttribute(ServicesEnum.TecbanConfigurarWebhook, verb = VerbsEnum.PUT, prametersUrl = "/webhook/{chave}", scope = "webhook.read webhook.write")]
	public class ConfigurarWebhook {

		/// <summary>
		/// Id do cliente (gerado pelo Pix)
		/// </summary>
		[Parameters(ParametersEnum.CLIENTID)]
		[DefaultValue("")]
		public string client_id { get; set; }

		/// <summary>
		/// Chave do webhook (ex: email, telefone, aleatoria etc)
		/// </summary>
		[Parameters(ParametersEnum.PATH)]
		[Required()]
		public string chave { get; set; }

        /// <summary>
        /// Webhook configurado
        /// </summary>
        [Parameters(ParametersEnum.BODY)]
        [DefaultValue("")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string webhookUrl { get; set; }
	}

    /// <summary>
    /// Payload received on the webhook callback. The attribute names only the service, with no
    /// verb, path or scope, so this type describes an incoming notification rather than a request
    /// the client sends.
    /// </summary>
    [WalletAttribute(ServicesEnum.TecbanConfigurarWebhookCallBack)]
    public class ConfigurarWebhookCallBack {
		/// <summary>
		/// List of payments in the notification. It carries no JsonProperty, so a null array is
		/// written as null rather than omitted. Receivers should expect null or an empty array when
		/// a notification carries no payments.
		/// </summary>
		public PixRecebido[] pix { get; set; }
	}

	/// <summary>
	/// Requisição para exibir webhook do Pix
	/// </summary>
	[WalletAttribute(ServicesEnum.TecbanExibirWebhookReq, verb = VerbsEnum.GET, prametersUrl = "/webhook/{chave}", scope = "webhook.read webhook.write")]
	public class ExibirWebhookReq {

		/// <summary>
		/// Id do cliente (gerado pelo Pix)
		/// </summary>
		[Parameters(ParametersEnum.CLIENTID)]
		[DefaultValue("")]
		public string client_id { get; set; }

		/// <summary>
		/// Chave do webhook (ex: email, telefone, aleatoria etc)
		/// </summary>
		[Parameters(ParametersEnum.PATH)]
		[Required()]
		public string chave { get; set; }
	}

    /// <summary>
    /// Responsta da exibição de webhook do Pix
    /// </summary>
    public class ExibirWebhookResp {

		/// <summary>
		/// Chave do webhook 
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string chave { get; set; }

		/// <summary>
		/// Data da criação do webhook
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string criacao { get; set; }

		/// <summary>
		/// URL do webhook
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string webhookUrl { get; set; }
	}
}
