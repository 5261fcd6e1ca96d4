/*
 * Phone type lookup of a string Id and name, listing the related Telefone rows.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPTelefone : EntityBase
    {
        public string Id { get; set; }

        public string Nome { get; set; }

        [ForeignKeyRelation(EntityType = typeof(Telefone))]
        public virtual ICollection<Telefone> Telefones { get; set; }
    }
}
