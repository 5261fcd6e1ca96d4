/*
 * Forms a tree of CentroDeCusto records keyed by a string Id: ContaId names the parent, Conta is
 * that parent and SubContas holds the children, with Desativado and Sistema as flags.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class CentroDeCusto : EntityBase
    {
        public string Id { get; set; }
        public string ContaId { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public bool Sistema { get; set; }
        public virtual CentroDeCusto Conta { get; set; }
        public virtual ICollection<CentroDeCusto> SubContas { get; set; }
    }
}
