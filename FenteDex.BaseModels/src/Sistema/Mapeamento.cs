/*
 * Mapeamento forms a tree: a row points to its parent through ParentId and Tabela, and lists its
 * children in Campos. A null ParentId marks a top-level row.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class Mapeamento : EntityProxyBase
    {
        public long Id { get; set; }
        public int Categoria { get; set; }
        public string Integracao { get; set; }
        public string Nome { get; set; }
        public long? ParentId { get; set; }
        public string Propriedade { get; set; }

        public virtual ICollection<Mapeamento> Campos { get; set; }
        public virtual Mapeamento Tabela { get; set; }
    }
}
