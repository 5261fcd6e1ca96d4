/*
 * Configures, for each pair of CFOP and transaction string keys, whether it generates cost, stock
 * and financial entries, and holds the related CFOP and Transacao objects.
 */
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL32_SIS06XAUX03 : EntityBase
    {
        public string CfopId { get; set; }
        public string TransacaoId { get; set; }
        public bool GeraCusto { get; set; }
        public bool GeraEstoque { get; set; }
        public bool GeraFinanceiro { get; set; }

        public virtual CFOP Cfop { get; set; }
        public virtual Transacao Transacao { get; set; }
    }
}
