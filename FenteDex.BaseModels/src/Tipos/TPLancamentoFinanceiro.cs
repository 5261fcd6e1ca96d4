/*
 * Financial entry type with an action, description, a MovimentaCaixa flag and an int Ordem. It
 * shares REL40_TIP06xTIP10 rows with TPLancamentoCaixa and is marked as their owner.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPLancamentoFinanceiro : EntityBase
    {

        public string Id { get; set; }

        public string Acao { get; set; }

        public string Descricao { get; set; }

        public bool MovimentaCaixa { get; set; }

        public int Ordem { get; set; }

        [ForeignKeyRelation(EntityType = typeof(REL40_TIP06xTIP10), IsForeignKeyOwner = true)]
        public virtual ICollection<REL40_TIP06xTIP10> REL40_TIP06xTIP10 { get; set; }
    }
}
