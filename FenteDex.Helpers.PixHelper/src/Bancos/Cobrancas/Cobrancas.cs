using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Bancos.Cobrancas {

	/// <summary>
	/// Consultar cobrança imediata
	/// </summary>
	[WalletAttribute(ServicesEnum.TecbanConsultarCobranca, scope = "cob.read", verb = VerbsEnum.GET, prametersUrl = "/cob/{txtid}")]
	public class ConsultarCobrancaReq {

		/// <summary>
		/// CLIENTID
		/// </summary>
		[Parameters(ParametersEnum.CLIENTID)]
		[DefaultValue("")]
		public string client_id { get; set; }

		/// <summary>
		/// Revisao da cobrança
		/// </summary>
		[Parameters(ParametersEnum.QUERYPARAMETERS)]
		public int? revisao { get; set; }

		/// <summary>
		/// ID da cobrança imediata
		/// </summary>
		[Parameters(ParametersEnum.PATH)]
		[Required()]
		public string txtId { get; set; }
	}

	/// <summary>
	/// Resposta da consulta de cobrança imediata
	/// </summary>
	public class ConsultarCobrancaResp {

		/// <summary>
		/// Objeto Calendario
		/// </summary>
		[Required()]
		public Calendario calendario { get; set; }

		/// <summary>
		/// Chave pix do recebedor
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string chave { get; set; }

		/// <summary>
		/// Objeto de informações do pagador
		/// </summary>
		public EntidadePix devedor { get; set; }

		/// <summary>
		/// Em caso de informações avulsas (opcional)
		/// </summary>
		public InformacaoAdicional[] infoAdicionais { get; set; }

		/// <summary>
		/// URL do QRcode (opcional)
		/// </summary>
		public Location loc { get; set; }

		/// <summary>
		/// Se a solicitação for via Location
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string location { get; set; }

		/// <summary>
		/// O pagamento do pix feito
		/// </summary>
		public PixRecebido[] pix { get; set; }

		/// <summary>
		/// Revisão da cobrança
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public int? revisao { get; set; }

		/// <summary>
		/// Solicitação do pagador (opcional)
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string solicitacaoPagador { get; set; }

		/// <summary>
		/// Status da cobrança
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public StatusPixEnum? status { get; set; }

		/// <summary>
		/// Id da transação
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string txid { get; set; }

		/// <summary>
		/// Regras para mudanças de cobrança
		/// </summary>
		[Required()]
		public Valor valor { get; set; }
	}

	/// <summary>
	/// Criar cobrança imediata
	/// </summary>
	[WalletAttribute(ServicesEnum.TecbanCriaCobranca, scope = "cob.read cob.write", verb = VerbsEnum.PUT, prametersUrl = "/cob/{txtid}")]
	public class CriaCobrancaReq  {

		/// <summary>
		/// Expiry and creation timing of the charge, sent in the body. There is no JsonProperty
		/// here, so a null calendario is serialized according to the serializer's global settings.
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		public Calendario calendario { get; set; }

		/// <summary>
		/// Chave pix
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string chave { get; set; }


		/// <summary>
		/// Routed to the shared client as the client id, not placed in the body or path. An empty
		/// value matches the DefaultValue.
		/// </summary>
		[Parameters(ParametersEnum.CLIENTID)]
		[DefaultValue("")]
		public string client_id { get; set; }

		/// <summary>
		/// Payer data sent in the body. EntidadePix omits an empty cpf or cnpj, so a
		/// single-document payer serializes only the field that has a value.
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		public EntidadePix devedor { get; set; }

		/// <summary>
		/// Em caso de informações avulsas (opcional)
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		public InformacaoAdicional[] infoAdicionais { get; set; }

		/// <summary>
		/// Solicitação do pagador (opcional)
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string solicitacaoPagador { get; set; }

		/// <summary>
		/// txIdAleatorio (parametro de path)
		/// </summary>
		[Parameters(ParametersEnum.PATH)]
		[Required()]
		public string txtId { get; set; }

		/// <summary>
		/// Regras para mudanças de cobrança
		/// </summary>
		[Parameters(ParametersEnum.BODY)]
		[Required()]
		public Valor valor { get; set; }
	}

	/// <summary>
	/// Resposta de cobrança imediata
	/// </summary>
	public class CriaCobrancaResp {

		/// <summary>
		/// Objeto Calendario
		/// </summary>
		[Required()]
		public Calendario calendario { get; set; }

		/// <summary>
		/// Chave pix do recebedor
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string chave { get; set; }

		/// <summary>
		/// Objeto de informações do pagador
		/// </summary>
		public EntidadePix devedor { get; set; }

		/// <summary>
		/// Em caso de informações avulsas (opcional)
		/// </summary>
		public InformacaoAdicional[] infoAdicionais { get; set; }

		/// <summary>
		/// URL do QRcode (opcional)
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string location { get; set; }

		/// <summary>
		/// Revisão da cobrança
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public int? revisao { get; set; }

		/// <summary>
		/// Solicitação do pagador (opcional)
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string solicitacaoPagador { get; set; }

		/// <summary>
		/// Status da cobrança
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public StatusPixEnum? status { get; set; }

		/// <summary>
		/// Texto do QrCode
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string textoImagemQRcode { get; set; }

		/// <summary>
		/// Id da transação
		/// </summary>
		[Required()]
		[DefaultValue("")]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public string txid { get; set; }

		/// <summary>
		/// Regras para mudanças de cobrança
		/// </summary>
		[Required()]
		public Valor valor { get; set; }
	}
}
