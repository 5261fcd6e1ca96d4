/*
 * Account type row with an int Id, description, entity and group text, an optional default type
 * id, and the related PlanoDeContaSistema rows.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPPlanoConta : EntityBase
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public string Entidade { get; set; }

        public string GrupoDePC { get; set; }

        /// <summary>
        /// Because this is nullable, an unset default is distinct from 0.
        /// </summary>
        public int? TipoIdPadrao { get; set; }

        [ForeignKeyRelation(IsForeignKeyOwner = false, EntityType = typeof(PlanoDeContaSistema))]
        public virtual ICollection<PlanoDeContaSistema> PlanoDeContasSistema { get; set; }
    }
}
