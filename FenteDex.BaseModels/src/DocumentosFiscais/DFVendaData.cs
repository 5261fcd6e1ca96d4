/*
 * Proxy with no logic, carrying an Id and a list of Ids, HoldingId, an optional ClienteId, a
 * Nominal Destinatario, ModeloDFe, Observacoes and ProgramaFidelidade. Ids is not initialized, so
 * it is null until set.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.Entidades;

	public class DFVendaData : EntityProxyBase
	{
		public Guid? ClienteId { get; set; }
		public Guid HoldingId { get; set; }
		public long Id { get; set; }
		public List<long> Ids { get; set; }
		public Nominal Destinatario { get; set; }
		public string ModeloDFe { get; set; }
		public string Observacoes { get; set; }
		public string ProgramaFidelidade { get; set; }
	}

}
