/*
 * PlanoDeContaSistema links a PlanoDeConta by PlanoDeContaId to a record named by RegistroId, with
 * a TPPlanoConta type through TipoId.
 */
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class PlanoDeContaSistema : EntityBase
    {
        public string PlanoDeContaId { get; set; }
        public string RegistroId { get; set; }
        public bool Sistema { get; set; }
        public int TipoId { get; set; }

        public virtual PlanoDeConta PlanoDeConta { get; set; }
        public virtual TPPlanoConta TipoPlanoDeConta { get; set; }
    }
}
