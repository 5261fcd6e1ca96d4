using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa um estoque de um produto.
    /// </summary>
    public class EstoqueProduto : EntityBase
    {
        /// <summary>
        /// Custo médio do produto no estoque.
        /// </summary>
        public decimal CustoMedio { get; set; }

        /// <summary>
        /// Descrição do estoque.
        /// </summary>
        public string EstoqueDescricao { get; set; }

        /// <summary>
        /// ID do estoque
        /// </summary>
        public string EstoqueId { get; set; }

        /// <summary>
        /// ID do produto.
        /// </summary>
        public long ProdutoId { get; set; }

        /// <summary>
        /// Quantidade atual no estoque.
        /// </summary>
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Valor do estoque.
        /// </summary>
        public decimal ValorEstoque { get; set; }
        
        /// <summary>
        /// Valor da venda no estoque.
        /// </summary>
        public decimal ValorVenda { get; set; }
    }
}
