using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Saldo de crédito pré-pago de uma conta corrente, com código, descrição, situação e tipo da
    /// conta. EntidadeId é anulável, então a conta pode vir sem entidade vinculada.
    /// </summary>
    public class CreditoPreInfo : EntityProxyBase
    {
        /// <summary>
        /// Identificador do registro; é distinto de ContaCorrenteId, que aponta a conta corrente.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Codigo da conta
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Id da conta
        /// </summary>
        public int ContaCorrenteId { get; set; }

        /// <summary>
        /// Descrição da conta
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Entidade ID da conta
        /// </summary>
        public Guid? EntidadeId { get; set; }

        /// <summary>
        /// Situação da conta
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Saldo da conta
        /// </summary>
        public decimal SaldoAtual { get; set; }

        /// <summary>
        /// Tipo da conta
        /// </summary>
        public string Tipo { get; set; }
    }
}
