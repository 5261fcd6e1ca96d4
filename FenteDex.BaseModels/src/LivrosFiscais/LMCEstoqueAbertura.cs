/*
 * Stores one Estoque figure per Tanque string for the LMC sheet whose Id equals LMCId.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMCEstoqueAbertura : EntityBase
    {
        public int LMCId { get; set; }
        public string Tanque { get; set; }
        public decimal Estoque { get; set; }
        public virtual LMC LMC { get; set; }
    }
}
