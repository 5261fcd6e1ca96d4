using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Totais de entradas e saídas de uma conta corrente
    /// </summary>
    public class MovimentacaoContaValores : EntityBase
    {
        /// <summary>
        /// ID da conta corrente
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Total das entradas
        /// </summary>
        public decimal TotalEntradas { get; set; }

        /// <summary>
        /// Total das saídas
        /// </summary>
        public decimal TotalSaidas { get; set; }
    }
}
