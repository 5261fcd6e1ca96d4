/*
 * Body of the PostoAki post-sale call, and also the type its response is read into. Every property
 * carries NullValueHandling.Ignore, so anything left null is dropped from the JSON; Venda sets
 * only the token, the authorization key and, for online sales, the fiscal document link. The
 * nullable decimals keep an absent number distinct from zero.
 */
using Newtonsoft.Json;
using FenteDex.Library.BaseObjects;

namespace FenteDex.ProgramaFidelidade.PostoAki.Proxy
{
	public class PosVenda : EntityProxyBase
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string tokenIntegracao
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string chaveAutenticacao
		{
			get;
			set;
		}

		/// <summary>
		/// Venda leaves this null for offline sales, so the field is then absent from the request.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string linkDocumentoFiscal
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string codigoValidacao
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public decimal? valorPorUnidade
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public decimal? valorPorUnidadeDesconto
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public decimal? valorDescontoTotal
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public decimal? valorVendaTotal
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public decimal? quantidade
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string nomeCliente
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string identificadorExternoProduto
		{
			get;
			set;
		}
	}
}
