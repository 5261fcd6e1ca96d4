/*
 * Joins a financial title to one of its entries through Int64 TituloId and LancamentoId. It
 * records movement, due and optional payment dates, authorization and NSU strings, and a rate. It
 * also holds the value, net value and remaining balance. The related title and entry objects are
 * plain properties, not virtual.
 */
using System;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL17_FIN03XFIN04 : EntityBase
    {
        public string Autorizacao { get; set; }
        public int? ContaId { get; set; }
        public DateTime DataMovimento { get; set; }
        public DateTime DataVencimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public string NSU { get; set; }
        public decimal Taxa { get; set; }
        public decimal ValorLiquido { get; set; }
        public System.Int64 LancamentoId { get; set; }
        public System.Int64 TituloId { get; set; }
        public decimal SaldoRemanescente { get; set; }
        public decimal Valor { get; set; }

        public TituloFinanceiroLancamento Lancamento { get; set; }
        public TituloFinanceiro Titulo { get; set; }
    }
}
