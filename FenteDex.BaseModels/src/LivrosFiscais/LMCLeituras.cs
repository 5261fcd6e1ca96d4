/*
 * Stores one reading row per Bico for the LMC sheet named by LMCId. Abertura, Fechamento, Afericao
 * and Ajuste are kept as entered, and nothing here derives TotalVendido or VolumeVendido from
 * them.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais
{
    public class LMCLeituras : EntityBase
    {
        public int LMCId { get; set; }
        public string Bico { get; set; }
        public bool TotalLitragemNegativa { get; set; }
        public decimal Abertura { get; set; }
        public decimal Afericao { get; set; }
        public decimal Ajuste { get; set; }
        public string Bomba { get; set; }
        public decimal Fechamento { get; set; }
        /// <summary>
        /// Filtro is nullable, so a row may carry no value for it.
        /// </summary>
        public int? Filtro { get; set; }
        public string Tanque { get; set; }
        public decimal TotalVendido { get; set; }
        public decimal VolumeVendido { get; set; }
        public decimal VPL { get; set; }
        public virtual LMC LMC { get; set; }
    }
}
