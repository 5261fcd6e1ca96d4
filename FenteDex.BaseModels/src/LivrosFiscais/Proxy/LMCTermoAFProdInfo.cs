/*
 * Carries the four term fields that LMCTermoAF stores under the same names and types.
 */
#region Using Directives


#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Proxy
{
    public class LMCTermoAFProdInfo
    {

        public string Distribuidoras { get; set; }
        public int GalonagemMaxima { get; set; }
        public int NumeroOrdem { get; set; }
        public string NumeroOrdemComplemento { get; set; }
    }
}
