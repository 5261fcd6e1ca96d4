/*
 * One line of a chart-of-accounts movement: credit, debit, history and origin, all strings;
 * PlanoDeContasMovimentacao holds a list of these.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class PlanoDeContaMovimentacaoItens :  EntityBase
    {
        public string Credito { get; set; }
        public string Debito { get; set; }
        public string Historico { get; set; }
        public string Origem { get; set; }
        #region structors

        public PlanoDeContaMovimentacaoItens()
        {
        }        

        #endregion
    }
}
