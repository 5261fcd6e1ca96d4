/*
 * Models a JSON payments query result. ConciliadoraConsultaPagamentoJSON takes the array found
 * under the value key, and each element becomes one ConciliadoraConsultaPagamento. Amounts and
 * rates are typed as decimal, while dates and times stay strings, so formatting and parsing them
 * is left to the code that reads them.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class ConciliadoraConsultaPagamentoJSON : EntityProxyBase
    {
        /// <summary>
        /// Stays null unless the payload supplies a value key.
        /// </summary>
        public List<ConciliadoraConsultaPagamento> value { get; set; }
    }

    /// <summary>
    /// Non-nullable fields such as Banco, Parcela, TotalParcelas, Pago and Cancelado fall back to 0
    /// or false when their key is missing, so a real zero cannot be told from an absent one. The
    /// nullable fields stay null instead.
    /// </summary>
    public class ConciliadoraConsultaPagamento : EntityProxyBase
    {
        /// <summary>
        /// AdqId and IdPagamento are int? here but long? in the sales model, and CodigoModalidade
        /// is a plain int here but int? there, so code that copies between the two models must
        /// convert.
        /// </summary>
        public int? AdqId { get; set; }
        public string Adquirente { get; set; }
        public string Agencia { get; set; }
        public string Autorizacao { get; set; }
        public int Banco { get; set; }
        public bool Cancelado { get; set; }
        public string Cancelamento { get; set; }
        public string Cartao { get; set; }
        public string Cnpj { get; set; }
        public string ContaAdquirente { get; set; }
        public int CodigoModalidade { get; set; }
        public int CodigoProduto { get; set; }
        public string Conta { get; set; }
        public string DataPagamento { get; set; }
        /// <summary>
        /// This field is named DataPrevistaPagamento here but DataPrevistaPagto in the sales model,
        /// and each name must match its own JSON key.
        /// </summary>
        public string DataPrevistaPagamento { get; set; }
        public string DataVenda { get; set; }
        public string Divergencias { get; set; }
        public string Empresa { get; set; }
        public string Estabelecimento { get; set; }
        public string HoraTransacao { get; set; }
        public long Id { get; set; }
        public int IdModalidade { get; set; }
        public int? IdPagamento { get; set; }
        public int? IdStatus { get; set; }
        public bool IdtAntecipacao { get; set; }
        public int? IdTipoTransacao { get; set; }
        public string Modalidade { get; set; }
        public string MotivoAjuste { get; set; }
        public string Nsu { get; set; }
        public string Observacao { get; set; }
        public decimal? OutrasDespesas { get; set; }
        public bool Pago { get; set; }
        public int Parcela { get; set; }
        public string Pedido { get; set; }
        public decimal? PercentualTaxa { get; set; }
        public string Produto { get; set; }
        public int RefoId { get; set; }
        public bool Rejeitado { get; set; }
        public string ResumoVenda { get; set; }
        public string Status { get; set; }
        public decimal? Taxa { get; set; }
        public decimal? TaxaAntecipacao { get; set; }
        public decimal? TaxaAntecipacaoMensal { get; set; }
        public bool TemConciliacaoBancaria { get; set; }
        public string Tid { get; set; }
        public string TipoTransacao { get; set; }
        public string Terminal { get; set; }
        public int TotalParcelas { get; set; }
        public decimal? ValorBruto { get; set; }
        public decimal? ValorLiquidoVenda { get; set; }
        public decimal? ValorPago { get; set; }
        public decimal? ValorTaxa { get; set; }
        public decimal? ValorTaxaAntecipacao { get; set; }
    }
}
