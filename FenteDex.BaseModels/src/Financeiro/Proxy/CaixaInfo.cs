/*
 * Holds one cash register session: its id, opening and closing dates and totals, and the operator
 * who runs it.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class CaixaInfo : EntityProxyBase
    {
        public long Id { get; set; }

        public DateTime DataAbertura { get; set; }

        /// <summary>
        /// The closing date and both totals are nullable, so a session record may lack them.
        /// </summary>
        public DateTime? DataFechamento { get; set; }

        public decimal? TotalAbertura { get; set; }

        public decimal? TotalFechamento { get; set; }

        #region Referencias

        public Guid OperadorId { get; set; }

        #endregion
    }
}
