using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa os dados transacionados entre o FenteDex 2 e o arquivo ACOM do cartão.
    /// </summary>
    public class ImportacaoCartaoDetalhes : EntityProxyBase
    {
        /// <summary>
        /// ID sequencial auxiliar para selecionar os itens na grid.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// NSU TEF do título ou NSU da transação ADM.
        /// </summary>
        public string Autorizacao { get; set; }

        /// <summary>
        /// Captura
        /// </summary>
        public string Captura { get; set; }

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
        /// Determina se a transação gerada no cartão já foi marcado como compensado.
        /// </summary>
        public bool Compensado { get; set; }

        /// <summary>
        /// Determina se a transação gerada no cartão já foi marcado como conciliado.
        /// </summary>
        public bool Conciliado { get; set; }

        /// <summary>
        /// Data da venda da administradora do cartão.
        /// </summary>
        public DateTime DataMovimento { get; set; }

        /// <summary>
        /// Data de pagamento da transação.
        /// </summary>
        public DateTime? DataPagamento { get; set; }

        /// <summary>
        /// Data de vencimento da parcela.
        /// </summary>
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// NSU da instituição que processou a transação.
        /// </summary>
        public string NSU { get; set; }

        /// <summary>
        /// Código digitado na transação.
        /// </summary>
        public string Operadora { get; set; }

        /// <summary>
        /// Código de operador identificado no dado da transação.
        /// </summary>
        public string OperadorId { get; set; }

        /// <summary>
        /// Operadora defindo na venda, caso tenha sido identificado no EDEX.
        /// </summary>
        public string OperadoraVenda { get; set; }

        /// <summary>
        /// Indica se é a parcela associada na venda.
        /// </summary>
        public bool Localizado { get; set; }

        /// <summary>
        /// Mapeamento da parcela do cartão do arquivo e a relação das operadoras no cadastro do cartão.
        /// </summary>
        public string Mapeamento { get; set; }

        /// <summary>
        /// Número da parcela do título.
        /// </summary>
        public int NumeroParcela { get; set; }

        /// <summary>
        /// Quantidade de parcelas da transação.
        /// </summary>
        public int QuantidadeParcelas { get; set; }

        /// <summary>
        /// Se a transação foi processada integralmente.
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Taxa cobrada pela administradora.
        /// </summary>
        public decimal TaxaContratada { get; set; }

        /// <summary>
        /// Taxa efetiva cobrada pela administradora, apenas para informação.
        /// </summary>
        public decimal TaxaEfetivada { get; set; }

        /// <summary>
        /// Tipo da transação cartão de crédito ou débito.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Valor bruto da parcela da transação.
        /// </summary>
        public decimal ValorBruto { get; set; }

        /// <summary>
        /// Calculo resultante para verificar se o valor informado da Admin diverge do valor bruto cobrado pela Administradora
        /// </summary>
        public decimal ValorDiferencaCaixa { get; set; }

        /// <summary>
        /// Valor líquido da parcela da transação, após ser descontando a taxa.
        /// </summary>
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// Taxa cobrada pela administradora em valor.
        /// </summary>
        public decimal ValorTaxa { get; set; }
    }
}
