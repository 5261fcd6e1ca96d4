using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa a movimentação de um titulo de cartão da administradora.
    /// </summary>
    public class MovimentacaoCartao : EntityBase
    {
        /// <summary>
        /// ID da movimentação.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Acréscimo aplicado sobre o valor base na data de pagamento.
        /// </summary>
        public decimal Acrescimo { get; set; }

        /// <summary>
        /// NSU TEF do título ou NSU da transação ADM.
        /// </summary>
        public string Autorizacao { get; set; }

        /// <summary>
        /// Id do caixa em que houve a movimentação.
        /// </summary>
        public long? CaixaId { get; set; }

        /// <summary>
        /// Data do caixa em que houve a movimentação.
        /// </summary>
        public DateTime? CaixaData { get; set; }

        /// <summary>
        /// ID do cartão.
        /// </summary>
        public int CartaoId { get; set; }

        /// <summary>
        /// Nome do cartão.
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Código da venda que originou o título.
        /// </summary>
        public string CodigoVenda { get; set; }

        /// <summary>
        /// Data da conciliação.
        /// </summary>
        public DateTime? DataConciliacao { get; set; }

        /// <summary>
        /// Data do título.
        /// </summary>
        public DateTime DataMovimento { get; set; }

        /// <summary>
        /// Data do pagamento.
        /// </summary>
        public DateTime? DataPagamento { get; set; }

        /// <summary>
        /// Data de vencimento do título.
        /// </summary>
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// Desconto aplicado sobre o valor base, na data do pagamento.
        /// Usado para bater com o valor do extrato.
        /// </summary>
        public decimal Desconto { get; set; }

        /// <summary>
        /// NSU da instituição que processou a transação.
        /// </summary>
        public string NSU { get; set; }

        /// <summary>
        /// Número da parcela do título lançado.
        /// </summary>
        public int NumeroParcela { get; set; }

        /// <summary>
        /// Flag auxiliar para informar se o titulo está selecionado no internet explorer
        /// </summary>
        public bool Selecionado { get; set; }

        /// <summary>
        /// Taxa em percentual cobrada pela administradora.
        /// </summary>
        public decimal TaxaAntecipada { get; set; }

        /// <summary>
        /// Taxa em percentual cobrada pela administradora, descontado o valor da antecipação
        /// </summary>
        public decimal TaxaContratada { get; set; }

        /// <summary>
        /// Taxa efetiva cobrada pela administradora, independetemente da antecipação
        /// </summary>
        public decimal TaxaEfetiva { get; set; }

        /// <summary>
        /// Id do título criado para este movimento.
        /// </summary>
        public long TituloId { get; set; }

        /// <summary>
        /// Valor bruto da parcela do título.
        /// </summary>
        public decimal ValorBruto { get; set; }

        /// <summary>
        /// Valor de juros do período do próximo plano.
        /// </summary>
        public decimal ValorJuros { get; set; }

        /// <summary>
        /// Valor líquido da parcela do título.
        /// </summary>
        public decimal ValorLiquido { get; set; }
    }
}
