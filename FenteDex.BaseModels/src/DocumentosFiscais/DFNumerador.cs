/*
 * Plain entity with no query builder: a company's Numero and Data for a given Ambiente, Modelo and
 * Serie, plus an Excluido flag. Nothing here assigns or increments Numero.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;

	public class DFNumerador : EntityBase
	{
		public bool Excluido { get; set; }
		public string Ambiente { get; set; }
		public string Modelo { get; set; }
		public Guid EmpresaId { get; set; }
		public string Serie { get; set; }
		public DateTime Data { get; set; }
		public int Numero { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Entidade Empresa { get; set; }
	}

}
