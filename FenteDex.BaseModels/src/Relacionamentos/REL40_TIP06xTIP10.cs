/*
 * Pairs a cash-entry type with a financial-entry type by string keys, holding the related
 * TPLancamentoCaixa and TPLancamentoFinanceiro objects.
 */
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL40_TIP06xTIP10 : EntityBase
    {
        public string LancamentoCaixaId { get; set; }
        public string LancamentoFinanceiroId { get; set; }

        public virtual TPLancamentoCaixa TPLancamentoCaixa { get; set; }
        public virtual TPLancamentoFinanceiro TPLancamentoFinanceiro { get; set; }
    }
}
