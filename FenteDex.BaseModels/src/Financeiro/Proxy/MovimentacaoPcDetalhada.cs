using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Proxy da movimentação em conta corrente
    /// </summary>
    public class MovimentacaoPcDetalhada : EntityBase
    {

        /// <summary>
        /// Data e hora da conciliação.
        /// </summary>
        public DateTime DataHoraMovimento { get; set; }

        /// <summary>
        /// ID da empresa.
        /// </summary>
        public Guid EmpresaId { get; set; }
        
        /// <summary>
        /// ID do plano de contas
        /// </summary>
        public String PlanoDeContasId { get; set; }

        /// <summary>
        /// descrição do plano de contas
        /// </summary>
        public String PlanoDeContasDescricao { get; set; }

        /// <summary>
        /// Saldo Anterior Debito.
        /// </summary>
        public decimal SaldoAnteriorDevedor { get; set; }

        /// <summary>
        /// Saldo Anterior Credito.
        /// </summary>
        public decimal SaldoAnteriorCredor { get; set; }

        /// <summary>
        /// Saldo Debito.
        /// </summary>
        public decimal SaldoDevedor { get; set; }

        /// <summary>
        /// Saldo Credito.
        /// </summary>
        public decimal SaldoCredor { get; set; }

        /// <summary>
        /// Valor Debito.
        /// </summary>
        public decimal ValorDebito { get; set; }

        /// <summary>
        /// Valor Credito.
        /// </summary>
        public decimal ValorCredito { get; set; }
    }
}
