/*
 * Flat list row for a financial title. One shape holds card, cheque, custody, factory and posting
 * summary fields, and many of them are nullable.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class TituloFinanceiroList : ListBase
    {
        #region Propriedades
        /// <summary>
        /// Card fields come first. CartaoId is a non-nullable int, while the cheque and account ids
        /// further down are nullable.
        /// </summary>
        public long Id { get; set; }
        public string Autorizacao { get; set; }
        public int CartaoId { get; set; }
        public string Cartao { get; set; }
        public string CodigoVenda { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public string NSU { get; set; }
        public string TipoMovimento { get; set; }
        public double ValorBruto { get; set; }
        public double ValorTaxas { get; set; }

        /// <summary>
        /// Cheque, custody and factory fields. Their dates are nullable, while DiasFactory and
        /// TaxaFactory are not.
        /// </summary>
        public string Agencia { get; set; }
        public int? AlineaId { get; set; }
        public string BancoId { get; set; }
        public string Conta { get; set; }
        public int? ContaId { get; set; }
        public int? ContaCustodiaId { get; set; }
        public DateTime? DataCobranca { get; set; }
        public DateTime? DataCustodia { get; set; }
        public DateTime? DataDevolvido { get; set; }
        public DateTime? DataFactory { get; set; }
        public int DiasFactory { get; set; }
        public Guid? FactoryId { get; set; }
        public string NumeroCheque { get; set; }
        public string RemessaFactory { get; set; }
        /// <summary>
        /// TaxaFactory is the only decimal amount in this class; every other amount and rate here
        /// is double.
        /// </summary>
        public decimal TaxaFactory { get; set; }
        public string TipoJurosFactory { get; set; } // TPJuros -> pos|pre

        public bool Estornado { get; set; }
        public DateTime DataMovimento { get; set; }
        public long LancamentoId { get; set; }
        public long? Remessa { get; set; }
        public string TipoLancamentoId { get; set; }
        public string TipoLancamento { get; set; }
        public double Taxa { get; set; }
        public bool Ativo { get; set; }
        public DateTime DataLancamento { get; set; }
        public DateTime? DataVencimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public long? DFeId { get; set; }
        public string EntidadeDescricao { get; set; }
        public Guid? EntidadeId { get; set; }
        public string Historico { get; set; }
        /// <summary>
        /// LancamentosEstornados and QuantidadeLancamentos are counts kept beside the single
        /// LancamentoId above.
        /// </summary>
        public int LancamentosEstornados { get; set; }
        public string Numero { get; set; }
        public string NumeroNF { get; set; }
        public string OrigemId { get; set; }
        public int QuantidadeLancamentos { get; set; }
        public string Situacao { get; set; }
        public string SituacaoId { get; set; }
        public string TipoBaixa { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoDocumentoId { get; set; }
        public string TipoOperacao { get; set; }
        public string Transacao { get; set; }
        /// <summary>
        /// Valor, ValorAcrDesc, ValorLiquido, ValorPago and ValorSaldo are stored as given, and
        /// this class computes none of them from the others.
        /// </summary>
        public double Valor { get; set; }
        public double ValorAcrDesc { get; set; }
        public double ValorLiquido { get; set; }
        public double ValorPago { get; set; }
        public double ValorSaldo { get; set; }
        #endregion

    }
}
