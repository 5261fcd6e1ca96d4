/*
 * Carries the nine reading values that LMCLeituras stores under the same names and types. It
 * leaves out LMCId, Ajuste, Filtro, TotalLitragemNegativa and the navigation, so it is not tied to
 * any LMC sheet.
 */
#region Using Directives

using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.BaseModels.Produtos;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Proxy
{
    public class LMCVolumeVendido 
    {
        public decimal Abertura { get; set; }
        public decimal Afericao { get; set; }
        public string Bico { get; set; }
        public string Bomba { get; set; }
        public decimal Fechamento { get; set; }
        public string Tanque { get; set; }
        public decimal TotalVendido { get; set; }
        public decimal VolumeVendido { get; set; }
        public decimal VPL { get; set; }
    }
}
