/*
 * Vehicle type with an int Id, a name and a Sistema flag, listing related FabricanteVeiculo rows
 * with IsForeignKeyOwner set to false.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPVeiculo : EntityBase
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public bool Sistema { get; set; }

        [ForeignKeyRelation(IsForeignKeyOwner = false, EntityType = typeof(FabricanteVeiculo))]
        public virtual ICollection<FabricanteVeiculo> FabricantesVeiculo { get; set; }
    }
}
