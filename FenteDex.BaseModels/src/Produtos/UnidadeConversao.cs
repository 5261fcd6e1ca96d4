using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    public class UnidadeConversao : EntityBase
    {
        public int ProdutoId { get; set; }

        public string UnidadeCompra { get; set; }

        /// <summary>
        /// Operacao is a free string paired with FatorEquivalencia to convert from UnidadeCompra;
        /// nothing here limits its values.
        /// </summary>
        public string Operacao { get; set; }

        public decimal FatorEquivalencia { get; set; }


        /// <summary>
        /// Propriedade de relacionamento com o cadastro dos produtos
        /// </summary>
        public virtual Produto Produto { get; set; }
    }
}
