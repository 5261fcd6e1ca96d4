/*
 * Request to move entries from an origin chart-of-accounts entry to a destination one, with an
 * ExcluirOrigem flag for the origin.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class PlanoDeContaTransferencia : EntityBase
    {
        public bool ExcluirOrigem { get; set; }
        public string PlanoContasDestinoId { get; set; }
        public string PlanoContasOrigemId { get; set; }
        #region structors

        public PlanoDeContaTransferencia()
        {
        }        

        #endregion
    }
}
