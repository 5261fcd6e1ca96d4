/*
 * Entity type with Codigo and Descricao. It is linked to entities through REL01_ENT01XTIP01 rows
 * and to document types through REL04_TIP01xTIP02 rows, both marked as foreign-key owners.
 */
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPEntidade : EntityBase
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }

        [ForeignKeyRelation(EntityType = typeof(REL01_ENT01XTIP01), IsForeignKeyOwner = true)]
        public virtual ICollection<REL01_ENT01XTIP01> Entidades { get; set; }

        [ForeignKeyRelation(IsForeignKeyOwner = true, EntityType = typeof(REL04_TIP01xTIP02))]
        public virtual ICollection<REL04_TIP01xTIP02> TiposDocumentos { get; set; }
    }
}
