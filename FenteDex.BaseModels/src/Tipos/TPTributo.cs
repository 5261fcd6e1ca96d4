/*
 * Tax type lookup of a string Id and name, listing the related Tributo rows.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPTributo : EntityBase
    {
        public string Id { get; set; }

        public string Nome { get; set; }

        [ForeignKeyRelation(EntityType = typeof(Tributo))]
        public virtual ICollection<Tributo> Tributos { get; set; }
    }
}
