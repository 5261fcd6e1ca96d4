/*
 * Stores the balance of one chart account for a company and date, split into credit and debit
 * sides for opening, movement and closing values, with optional reconciliation date, user and
 * note.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class PlanoDeContaSaldo : EntityBase
    {
        public string ContaDescricao { get; set; }

        public string ContaId { get; set; }

        public System.DateTime Data { get; set; }

        public System.Guid EmpresaId { get; set; }

        public string DashStamp { get; set; }

        /// <summary>
        /// Both DataConciliacao and UsuarioIdConciliacao are nullable, so a balance may have no
        /// reconciliation recorded.
        /// </summary>
        public DateTime? DataConciliacao { get; set; }

        public string Observacao { get; set; }

        public decimal SaldoFinalCredito { get; set; }

        public decimal SaldoFinalDebito { get; set; }

        public decimal SaldoInicialCredito { get; set; }

        public decimal SaldoInicialDebito { get; set; }

        public decimal TotalCredito { get; set; }

        public decimal TotalDebito { get; set; }

        public Guid? UsuarioIdConciliacao { get; set; }

        public virtual FenteDex.BaseModels.Financeiro.PlanoDeConta PlanoDeConta { get; set; }
    }

}
