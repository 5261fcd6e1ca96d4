using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa a movimentação de um titulo de cartão da administradora.
    /// </summary>
    public class MovimentacaoCartaoConciliacao : EntityBase
    {
        /// <summary>
        /// ID da movimentação.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// NSU TEF do título ou NSU da transação ADM.
        /// </summary>
        public string Autorizacao { get; set; }

        /// <summary>
        /// Id do caixa em que houve a movimentação.
        /// </summary>
        public long? CaixaId { get; set; }

        /// <summary>
        /// ID do cartão.
        /// </summary>
        public int? CartaoId { get; set; }

        /// <summary>
        /// Nome do cartão.
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Data do título.
        /// </summary>
        public DateTime DataMovimento { get; set; }

        /// <summary>
        /// Data do pagamento.
        /// O pagamento ocorrerá apenas quando todas as parcelas tiverem sido compensadas pela administradora de cartões.
        /// A data de pagamento será a data da última parcela que tiver sido compensada.
        /// </summary>
        public DateTime? DataCompensacao { get; set; }

        /// <summary>
        /// Data da conciliação.
        /// </summary>
        public DateTime? DataConciliacao { get; set; }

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
        /// Usuário que realizou a movimentação no cartão.
        /// </summary>
        public string OperadorId { get; set; }

        /// <summary>
        /// Situação da movimentação (Aberto, Conciliado, Pago).
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Taxa em percentual cobrada pela administradora.
        /// </summary>
        public decimal TaxaContratada { get; set; }

        /// <summary>
        /// Valor da parcela do título.
        /// </summary>
        public decimal Valor { get; set; }
    }
}
