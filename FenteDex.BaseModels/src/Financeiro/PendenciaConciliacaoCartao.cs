/*
 * Holds one pending card reconciliation item: authorization, NSU, operator, installment number,
 * value and movement date, with optional due and payment dates, linked to its Cartao.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class PendenciaConciliacaoCartao : EntityBase
    {
        public long Id { get; set; }

        public string Autorizacao { get; set; }

        public int CartaoId { get; set; }

        public System.DateTime DataMovimento { get; set; }

        public System.DateTime? DataPagamento { get; set; }

        public System.DateTime? DataVencimento { get; set; }

        public string NSU { get; set; }

        public string Operadora { get; set; }

        public int Parcela { get; set; }

        public decimal Valor { get; set; }

        public virtual Cartao Cartao { get; set; }
    }
}
