/*
 * Message type with a string Id and name, listing related CentralMensagem rows under the
 * singular-named Mensagem collection.
 */
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPMensagem : EntityBase
    {
        public string Id { get; set; }
        public string Nome { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CentralMensagem))]
        public virtual ICollection<CentralMensagem> Mensagem { get; set; }
    }
}
