/*
 * Carries the criteria of a fiscal document search as a proxy object. These are code, CFOP, model,
 * situation, operation type and a date range kept as strings, plus recipient, product, financial
 * document and value filters. Several of these filters come with a companion TipoFiltro string.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	
	public class DFRefSearchData : EntityProxyBase
	{
		/// <summary>
		/// DocFinanceiro and Somente start as empty lists rather than null.
		/// </summary>
		public List<string> DocFinanceiro { get; set; } = new List<string>();
		public string Codigo { get; set; }
		public string CodigoCFOP { get; set; }
		public string CodigoTipo { get; set; }
		public string DataHoraFim { get; set; }
		public string DataHoraInicio { get; set; }
		public string Destinatario { get; set; }
		public string DestinatarioCodigo { get; set; }
		public string DestinatarioId { get; set; }
		public string DestinatarioTipoFiltro { get; set; }
		public string DocFinanceiroTipoFiltro { get; set; }
		public string Ids { get; set; }
		public string Modelo { get; set; }
		public string Produto { get; set; }
		public string ProdutoCodigo { get; set; }
		public string ProdutoId { get; set; }
		public string ProdutoTipoFiltro { get; set; }
		public string Situacao { get; set; }
		public List<string> Somente { get; set; } = new List<string>();
		public string TipoOperacao { get; set; }
		/// <summary>
		/// A non-nullable decimal, so an unset value reads as 0.
		/// </summary>
		public decimal Valor { get; set; }
		public string ValorTipoFiltro { get; set; }
	}

}
