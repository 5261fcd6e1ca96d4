/*
 * Stores one received volume per NumeroNF and Tanque string for the LMC sheet named by LMCId.
 * Unlike the other shown child rows, it also declares its own int Id.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMCVolumeRecebido : EntityBase
    {
        public int Id { get; set; }
        public int LMCId { get; set; }
        public int NumeroNF { get; set; }
        public string Tanque { get; set; }
        public decimal VolumeRecebido { get; set; }
        public virtual LMC LMC { get; set; }
    }
}
