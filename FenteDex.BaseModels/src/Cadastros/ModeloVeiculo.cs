/*
 * A vehicle model that belongs to one manufacturer through FabricanteVeiculoId and
 * FabricanteVeiculo, with a FipeId string, a Sistema flag and the Veiculo records of that model.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
  public class ModeloVeiculo: EntityBase
	{
		#region SerializaveisAlteraveis
		public Int32 Id { get; set; }
		public Int32 FabricanteVeiculoId { get; set; }
		public String FipeId { get; set; }
		public String Nome { get; set; }
		public Boolean Sistema { get; set; }
		#endregion Serializaveis

		#region Objetos Tipados

		public virtual ICollection<Veiculo> Veiculos { get; set; }

		public virtual FabricanteVeiculo FabricanteVeiculo { get; set; }

		#endregion

	}
}
