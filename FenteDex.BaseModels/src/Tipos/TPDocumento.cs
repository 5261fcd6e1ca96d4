/*
 * Document type with a name, type code and Template text. It is linked to EntidadeDocumento rows
 * and, through REL04_TIP01xTIP02 rows, to entity types.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPDocumento : EntityBase
    {

        public string Id { get; set; }

        public string Nome { get; set; }

        public string Tipo { get; set; }

        public string Template { get; set; }

        [ForeignKeyRelation(EntityType = typeof(EntidadeDocumento))]
        public virtual ICollection<EntidadeDocumento> Documentos { get; set; }

        /// <summary>
        /// The same join type appears on TPEntidade.TiposDocumentos, and both sides are marked as
        /// foreign-key owners.
        /// </summary>
        [ForeignKeyRelation(IsForeignKeyOwner = true, EntityType = typeof(REL04_TIP01xTIP02))]
        public virtual ICollection<REL04_TIP01xTIP02> TiposEntidades { get; set; }
    }
}
