/*
 * Stores one Estoque figure per Tanque string for the LMC sheet whose Id equals LMCId, with a
 * Regua string kept beside it as text.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMCEstoqueFechamento : EntityBase
    {
        public string Regua { get; set; }
        public int LMCId { get; set; }
        public string Tanque { get; set; }
        public decimal Estoque { get; set; }
        public virtual LMC LMC { get; set; }
    }
}
