/*
 * Plain entity with no query builder. For one company (EmpresaId), it holds a document's issuer
 * code, IE and name, number, series, NSU, issue date, value, Situacao, Motivo, TipoOperacao and
 * raw Xml, plus a DownloadPendente flag. NSU is the only 64-bit number here, while Numero and
 * Serie are kept as strings.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.DocumentosFiscais.Enums;

	public class DFDestinada : EntityBase
	{
		public string Id { get; set; }
		public bool DownloadPendente { get; set; }
		public DateTime Emissao { get; set; }
		public string EmitenteCodigo { get; set; }
		public string EmitenteIE { get; set; }
		public string EmitenteNome { get; set; }
		public Guid EmpresaId { get; set; }
		public string Motivo { get; set; }
		public string Numero { get; set; }
		public long NSU { get; set; }
		public string Serie { get; set; }
		public SituacaoDFe Situacao { get; set; }
		public string TipoOperacao { get; set; }
		public decimal Valor { get; set; }
		public string Xml { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Entidade Empresa { get; set; }
	}

}
