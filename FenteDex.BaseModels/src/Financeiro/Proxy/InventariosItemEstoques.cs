using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Saldo de um produto em um estoque na data do inventário, com unidade, CST e alíquota para a
    /// escrituração. Alterado e SomentePartida são flags auxiliares, como no item pai.
    /// </summary>
    public class InventariosItemEstoques : EntityBase
    {
        /// <summary>
        /// Flag auxiliar para definir se algum registro foi alterado
        /// </summary>
        public bool Alterado { get; set; }

        /// <summary>
        /// Custo médio do produto no estoque.
        /// </summary>
        public decimal CustoMedio { get; set; }

        /// <summary>
        /// ID do estoque.
        /// </summary>
        public string EstoqueId { get; set; }

        /// <summary>
        /// ID do estoque que pertence ao volume do tanque
        /// </summary>
        public string EstoqueVolumeId { get; set; }

        /// <summary>
        /// Descrição do estoque.
        /// </summary>
        public string EstoqueDescricao { get; set; }

        /// <summary>
        /// ID do produto.
        /// </summary>
        public int ProdutoId { get; set; }

        /// <summary>
        /// Data do saldo deste estoque; não anulável, então um valor não preenchido fica em
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Data { get; set; }

        /// <summary>
        /// Codigo do produto.
        /// </summary>
        public string ProdutoCodigo { get; set; }

        /// <summary>
        /// Descrição do produto.
        /// </summary>
        public string ProdutoDescricao { get; set; }

        /// <summary>
        /// ID da Unidade de medida
        /// </summary>
        public string UnidadeId { get; set; }

        /// <summary>
        /// Descrição do CST
        /// </summary>
        public string CstId { get; set; }

        /// <summary>
        /// Alíquota do CST
        /// </summary>
        public decimal Aliquota { get; set; }

        /// <summary>
        /// Quantidade atual no estoque.
        /// </summary>
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Quantidade de entrada do produto no estoque 
        /// </summary>
        public decimal QuantidadeEntrada { get; set; }

        /// <summary>
        /// Quantidade de saída do produto no estoque
        /// </summary>
        public decimal QuantidadeSaida { get; set; }

        /// <summary>
        /// Flag auxiliar para identificar os produtos que só foram inseridos apenas na partida
        /// </summary>
        public bool SomentePartida { get; set; }

        /// <summary>
        /// Valor do estoque.
        /// </summary>
        public decimal ValorEstoque { get; set; }

        /// <summary>
        /// Valor da venda do produto no estoque
        /// </summary>
        public decimal ValorVenda { get; set; }
    }
}
