/*
 * Stores the balance of one current account for a date: opening, closing and blocked balances plus
 * entry and exit totals, linked to its ContaCorrente through ContaCorrenteId.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class ContaCorrenteSaldo : EntityBase
    {
        public System.DateTime Data { get; set; }

        public int ContaCorrenteId { get; set; }

        public string DashStamp { get; set; }

        public decimal SaldoBloqueado { get; set; }

        public decimal SaldoInicial { get; set; }

        public decimal SaldoFinal { get; set; }

        public decimal TotalEntradas { get; set; }

        public decimal TotalSaidas { get; set; }

        public virtual ContaCorrente ContaCorrente { get; set; }
    }
}
