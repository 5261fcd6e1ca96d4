/*
 * Holds one link between a plan-of-accounts type, by TipoPCId, and a transaction id, with an
 * action, origin script, system flag and version stored beside it.
 */
namespace FenteDex.BaseModels.Relacionamentos
{
    using FenteDex.BaseModels.Tipos;
    using FenteDex.Library.BaseObjects;

    public partial class REL33_TIP14XTransacao : EntityBase
    {
        public string Acao { get; set; }

        public int TipoPCId { get; set; }

        public string TransacaoId { get; set; }

        public string ScriptOrigem { get; set; }

        public bool Sistema { get; set; }

        public string Versao { get; set; }

        public virtual TPPlanoConta TipoPlanoConta { get; set; }
    }
}
