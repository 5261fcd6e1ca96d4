/*
 * Chart-of-accounts entity keyed by a string Id, with flags and navigation collections to the
 * titles and daily balances tied to it. Its region blocks are empty, so it carries data only.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class PlanoDeConta : EntityBase
    {
        #region Properties & Lookup
        public string Id { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public bool SemPartida { get; set; }
        public bool Sistema { get; set; }
        public bool Supervisor { get; set; }

        /// <summary>
        /// PlanoDeContaList repeats the scalar fields above but has neither collection.
        /// </summary>
        public virtual ICollection<TituloFinanceiro> TitulosFinanceiros { get; set; }
        public virtual ICollection<PlanoDeContaSaldo> Saldos { get; set; }
        #endregion

        #region Methods
        #endregion

        #region Computed Properties
        #endregion

        #region Validation
        #endregion

        #region Authorization Rules
        #endregion

        #region Factory Methods
        #endregion

        #region Data Access

        #endregion
        #region SqlQueries
        #endregion
    }
}
