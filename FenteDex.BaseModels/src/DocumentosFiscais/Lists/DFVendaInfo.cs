/*
 * Proxy grouping a sale's payments and card entries under its code, information id and employee.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Proxy DFVendaInfo
    /// </summary>
    public class DFVendaInfo : EntityProxyBase
    {
        #region Propriedades

        public long InformacaoId { get; set; }

        public string CodigoVenda { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add or iterate at once; card
        /// entries here sit in a list of their own, apart from each payment's CartaoInfo.
        /// </summary>
        public List<DFPagamentoInfoList> Pagamentos { get; set; } = new List<DFPagamentoInfoList>();
        public List<DFPagamentoCartaoInfo> CartoesInfo { get; set; } = new List<DFPagamentoCartaoInfo>();

        public string Funcionario { get; set; }

        #endregion Propriedades
    }
}
