/*
 * A unit of measure keyed by a string Id rather than a number, with Desativado and Sistema flags
 * and the Produto records that use the unit.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
	public class UnidadeDeMedida : EntityBase
	{
		#region SerializaveisAlteraveis
		public String Id { get; set; }
		public Boolean Desativado { get; set; }
		public String Descricao { get; set; }
		public Boolean Sistema { get; set; }
		#endregion Serializaveis

		#region Objetos Tipados

		public virtual ICollection<Produtos.Produto> Produtos { get; set; }

		#endregion
	}
}
