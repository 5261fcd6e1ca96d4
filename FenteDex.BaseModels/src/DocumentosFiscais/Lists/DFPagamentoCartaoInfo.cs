/*
 * List row for one card entry of a payment, used as the element type of
 * DFPagamentoInfoList.CartaoInfo and DFVendaInfo.CartoesInfo.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Proxy DFPagamentoCartaoInfo
    /// </summary>
    public class DFPagamentoCartaoInfo : ListBase
    {
        #region Propriedades

        public string Autorizacao { get; set; }

        public string Nome { get; set; }

        public int Parcela { get; set; }

        public decimal Valor { get; set; }

        #endregion Propriedades
    }
}
