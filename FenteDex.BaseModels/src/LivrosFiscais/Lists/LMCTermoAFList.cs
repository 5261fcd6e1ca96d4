/*
 * Display row for LMC terms in which the dates and NumeroOrdem are already strings, so formatting
 * happens before the row is filled; LMCTermoAF holds those values as DateTime and int.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Lists
{
    public class LMCTermoAFList : ListBase
    {
        public int Id { get; set; }
        public string DataHoraSistema { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoNome { get; set; }
        public string NumeroOrdem { get; set; }
        public int NumeroFolhaInicial { get; set; }
        public int NumeroFolhaFinal { get; set; }
        public string DataPrimeiroLancamento { get; set; }
        public string DataUltimoLancamento { get; set; }
    }
}
