/*
 * Holds one company's share of an account limit: the account, the sharing date, the company, the
 * account and split types as strings, and the limit and balance amounts.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class CompartilhamentoLimite: EntityBase
    {
        public int ContaId { get; set; }
        public DateTime DataCompartilhamento { get; set; }
        public Guid EmpresaId { get; set; }
        public string EmpresaNome { get; set; }
        public string TipoConta { get; set; }
        public string TipoRateio { get; set; }
        public string TipoRateioNome { get; set; }
        public decimal ValorLimite { get; set; }
        public decimal ValorSaldo { get; set; }
    }
}
