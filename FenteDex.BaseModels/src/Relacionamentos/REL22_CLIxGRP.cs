/*
 * Puts a client into a client group, both Entidade rows keyed by Guid, with a navigation property
 * to each.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL22_CLIxGRP : EntityBase
    {
        public Guid ClienteId { get; set; }
        public Guid GrupoClienteId { get; set; }

        public virtual Entidade Cliente { get; set; }
        public virtual Entidade GrupoCliente { get; set; }
    }
}
