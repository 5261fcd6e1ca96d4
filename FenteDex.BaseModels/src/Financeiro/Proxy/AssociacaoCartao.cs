using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa a movimentação de um titulo.
    /// </summary>
    public class AssociacaoCartao : EntityBase
    {
        /// <summary>
        /// Id do titulo (id do título da tabela "financeiro")
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// NSU TEF do título ou NSU da transação ADM.
        /// </summary>
        public string Autorizacao { get; set; }

        /// <summary>
        /// ID do cartão.
        /// </summary>
        public int CartaoId { get; set; }

        /// <summary>
        /// Nome do cartão
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Código da venda que originou o título.
        /// </summary>
        public long CodigoVenda { get; set; }

        /// <summary>
        /// Data do título.
        /// </summary>
        public DateTime DataMovimento { get; set; }

        /// <summary>
        /// Data de vencimento do título.
        /// </summary>
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// Número da parcela do título lançado.
        /// </summary>
        public int NumeroParcela { get; set; }

        /// <summary>
        /// NSU da instituição que processou a transação.
        /// </summary>
        public string NSU { get; set; }

        /// <summary>
        /// Valor do título.
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Valor líquido do título.
        /// </summary>
        public decimal ValorLiquido { get; set; }
    }
}
