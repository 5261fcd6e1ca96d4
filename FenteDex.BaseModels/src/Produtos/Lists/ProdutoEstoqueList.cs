/*
 * Stock row for a product with available and transfer quantities, unit of measure and quantity
 * scale.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class ProdutoEstoqueList : ListBase
    {
        public int ProdutoId { get; set; }
        public int EscalaQuantidade { get; set; }
        /// <summary>
        /// A string Id separate from the integer ProdutoId, so rows are not keyed by product id
        /// alone.
        /// </summary>
        public string Id { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        public double QuantidadeDisponivel { get; set; }
        public double QuantidadeTransferencia { get; set; }
        public string Tipo { get; set; }
        public string UnidadeMedidaId { get; set; }
    }
}
