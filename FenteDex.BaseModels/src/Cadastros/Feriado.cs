/*
 * A holiday tied to one company through EmpresaId and Empresa; the day is kept as a plain DiaMes
 * string, so nothing here checks its format.
 */
using System;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
	public class Feriado : EntityBase
	{
		#region SerializaveisAlteraveis
		public Int32 Id { get; set; }
		public String Descricao { get; set; }
		public String DiaMes { get; set; }
		public Guid EmpresaId { get; set; }
		#endregion Serializaveis

		#region Objetos Tipados

		public Entidade Empresa { get; set; }

		#endregion
	}
}
