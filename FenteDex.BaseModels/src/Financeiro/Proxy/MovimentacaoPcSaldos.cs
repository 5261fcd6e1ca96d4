using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Filtro dos saldos de uma conta do plano de contas em um período
    /// </summary>
    public class MovimentacaoPcSaldos : EntityBase
    {
        /// <summary>
        /// ID da conta
        /// </summary>
        public string ContaId { get; set; }

        /// <summary>
        /// Data inicial do período
        /// </summary>
        public DateTime DataInicial { get; set; }

        /// <summary>
        /// Data final do período
        /// </summary>
        public DateTime DataFinal { get; set; }

        /// <summary>
        /// ID da empresa
        /// </summary>
        public Guid EmpresaId { get; set; }
    }
}
