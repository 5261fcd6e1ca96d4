/*
 * List row for one payment of a sale, holding its id, payment identifier, name, amount and nested
 * card entries.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Proxy DFPagamentoInfoList
    /// </summary>
    public class DFPagamentoInfoList : ListBase
    {
        #region Propriedades

        public int Id { get; set; }

        public string IdPagamento { get; set; }

        public string NomePagamento { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until assigned and must be checked before
        /// iterating.
        /// </summary>
        public List<DFPagamentoCartaoInfo> CartaoInfo { get; set; }

        #endregion Propriedades
    }
}
