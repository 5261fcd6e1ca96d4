using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Totais de faturamento: a receber, recebido e vencido.
    /// </summary>
    public class FaturamentoTotais : EntityProxyBase
    {
        /// <summary>
        /// Total de contas a receber.
        /// </summary>
        public decimal AReceber { get; set; }

        /// <summary>
        /// Total de contas recebidas.
        /// </summary>
        public decimal Recebido { get; set; }

        /// <summary>
        /// Total de contas vencidas.
        /// </summary>
        public decimal Vencido { get; set; }
    }
}
