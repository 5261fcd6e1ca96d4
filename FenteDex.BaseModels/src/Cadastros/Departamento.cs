/*
 * A department record holding only an integer Id, a name and a free-text description.
 */
using System;
using FenteDex.Library.Extensions;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
	public class Departamento : EntityBase
	{
		#region SerializaveisAlteraveis
		public Int32 Id { get; set; }
		public String Nome { get; set; }
		public String Descricao { get; set; }
		#endregion Serializaveis

	}
}
