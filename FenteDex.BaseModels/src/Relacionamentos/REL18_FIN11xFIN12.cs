/*
 * Links a checking-account parameter record to a payment condition by int keys and holds both
 * related objects.
 */
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL18_FIN11xFIN12
        : EntityBase
    {
        public int ParametroId { get; set; }
        public int CondicaoDePagamentoId { get; set; }

        public virtual CondicaoDePagamento CondicaoDePagamento { get; set; }
        public virtual ContaCorrenteParametro ContaCorrenteParametros { get; set; }
    }
}
