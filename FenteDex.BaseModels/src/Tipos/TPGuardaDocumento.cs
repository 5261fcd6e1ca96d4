/*
 * Document-storage type with an int Id, a name and Accept text, listing the related
 * GuardaDocumento rows.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPGuardaDocumento : EntityBase
    {
        public int Id { get; set; }

        public string Accept { get; set; }

        public string Nome { get; set; }

        [ForeignKeyRelation(EntityType = typeof(GuardaDocumento))]
        public virtual ICollection<GuardaDocumento> GuardaDocumentos { get; set; }
    }
}
