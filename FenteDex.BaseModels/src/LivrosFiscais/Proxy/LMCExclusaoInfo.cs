/*
 * Carries a count of records to delete, the maximum count allowed and a date-lock flag; comparing
 * them is left to whoever reads the object.
 */
#region Using Directives

using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.BaseModels.Produtos;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Proxy
{
    public class LMCExclusaoInfo
    {
        public bool IsDataBloqueadaFinanceiro { get; set; }
        public int QtdeDeRegistrosParaExclusao { get; set; }
        public int QtdeMaximaPermitidaParaExclusao { get; set; }
    }
}
