/*
 * Models a JSON sales query result. ConciliadoraConsultaVendaJSON takes the array under the value
 * key, and each element becomes one ConciliadoraConsultaVenda. It mirrors the payments model but
 * has fewer fields, with none for divergences, anticipation or transaction type.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class ConciliadoraConsultaVendaJSON : EntityProxyBase
    {
        public List<ConciliadoraConsultaVenda> value { get; set; }
    }

    public class ConciliadoraConsultaVenda : EntityProxyBase
    {
        /// <summary>
        /// AdqId and IdPagamento use long? where the payments model uses int?, so assigning them
        /// from here to there needs an explicit conversion that may narrow the value.
        /// </summary>
        public long? AdqId { get; set; }
        public string Adquirente { get; set; }
        public string Agencia { get; set; }
        public string Autorizacao { get; set; }
        public int Banco { get; set; }
        public bool Cancelado { get; set; }
        public string Cancelamento { get; set; }
        public string Cartao { get; set; }
        public string Cnpj { get; set; }
        /// <summary>
        /// These codes are nullable here, unlike the plain ints in the payments model, so an absent
        /// code stays null rather than becoming 0.
        /// </summary>
        public int? CodigoModalidade { get; set; }
        public int? CodigoProduto { get; set; }
        public string Conta { get; set; }
        public string DataPagamento { get; set; }
        public string DataPrevistaPagto { get; set; }
        public string DataVenda { get; set; }
        public string Empresa { get; set; }
        public string Estabelecimento { get; set; }
        public string HoraTransacao { get; set; }
        public long Id { get; set; }
        public long? IdPagamento { get; set; }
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
        public string Tid { get; set; }
        public string Terminal { get; set; }
        public int TotalParcelas { get; set; }
        public decimal? ValorBruto { get; set; }
        /// <summary>
        /// Holds the net amount under the name ValorLiquido, where the payments model uses
        /// ValorLiquidoVenda.
        /// </summary>
        public decimal? ValorLiquido { get; set; }
        public decimal? ValorPago { get; set; }
        public decimal? ValorTaxa { get; set; }
    }
}
