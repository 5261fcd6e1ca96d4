using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    /// <summary>
    /// Links a supplier's code for a product to the code used in sales. Produto is declared without
    /// virtual, unlike the navigation properties of the other entities here.
    /// </summary>
    public class ProdutoCodigoReferencia : EntityBase
    {
        /// <summary>
        /// Código do produto que será informado nas vendas
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Código do produto informado pelo fornecedor
        /// </summary>
        public string CodigoFornecedor { get; set; }

        /// <summary>
        /// ID do cadastro do produto relacionado
        /// </summary>
        public int ProdutoId { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com o cadastro dos produtos
        /// </summary>
        public Produto Produto { get; set; }
    }
}
