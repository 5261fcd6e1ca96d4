using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Filtro da movimentação de uma conta corrente em um período
    /// </summary>
    public class MovimentacaoContaCorrente : EntityBase
    {
        /// <summary>
        /// Ano da movimentação
        /// </summary>
        public string Ano { get; set; }

        /// <summary>
        /// Data final do período
        /// </summary>
        public DateTime? DataFinal { get; set; }

        /// <summary>
        /// Data inicial do período
        /// </summary>
        public DateTime? DataInicial { get; set; }

        /// <summary>
        /// ID da empresa
        /// </summary>
        public Guid EmpresaId { get; set; }

        /// <summary>
        /// Mês da movimentação
        /// </summary>
        public string Mes { get; set; }

        /// <summary>
        /// ID da conta corrente
        /// </summary>
        public int Id { get; set; }
    }
}
