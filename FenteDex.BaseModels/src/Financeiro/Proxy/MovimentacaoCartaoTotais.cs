using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa a movimentação de um titulo de cartão da administradora.
    /// </summary>
    public class MovimentacaoCartaoTotais : EntityBase
    {
        /// <summary>
        /// Total do valor bruto dos títulos em aberto. 
        /// Operação: Soma o valor bruto de todos os títulos em aberto (registros sem data de pagamento).
        /// </summary>
        public decimal TotalAberto { get; set; }

        /// <summary>
        /// Total do valor de acréscimos aplicados.
        /// Operação: Soma o valor do acréscimo de todos registros locados da consulta.
        /// </summary>
        public decimal TotalAcrescimo { get; set; }

        /// <summary>
        /// Total do valor de descontos aplicados na diferença entre o bruto e o líquido.
        /// Operação: Soma o valor do desconto de todos os registros locados da consulta.
        /// </summary>
        public decimal TotalDesconto { get; set; }

        /// <summary>
        /// Total conciliado, referente a soma do valor dos títulos que já foram conciliados em relação ao extrato bancário.
        /// Operação: Soma os títulos que têm a sua data de conciliação preenchida (1900-01-01).
        /// </summary>
        public decimal TotalConciliado { get; set; }

        /// <summary>
        /// Total do campo Valor bruto.
        /// Operação: Soma o valor bruto de todos os registros locados da consulta.
        /// </summary>
        public decimal TotalValorBruto { get; set; }

        /// <summary>
        /// Total do campo Valor de Juros.
        /// Operação: Soma o valor de juros de todos os registros locados da consulta.
        /// </summary>
        public decimal TotalValorJuros { get; set; }

        /// <summary>
        /// Total do campo Valor líquido.
        /// Operação: Soma o valor líquido de todos os registros locados da consulta.
        /// </summary>
        public decimal TotalValorLiquido { get; set; }
    }
}
