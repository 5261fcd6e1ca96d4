using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    /// <summary>
    /// Link row between a FichaTecnica and an input Produto. It has no Id of its own;
    /// FichaTecnicaId and ProdutoId are its only identifying fields. Quantidade is the amount of
    /// that input.
    /// </summary>
    public class FichaTecnicaInsumo : EntityBase
    {
        /// <summary>
        /// Chave primária da ficha técnica
        /// </summary>
        public int FichaTecnicaId { get; set; }

        /// <summary>
        /// Chave primária do produto
        /// </summary>
        public int ProdutoId { get; set; }

        /// <summary>
        /// Quantidade utilizada da do produto para produção
        /// </summary>
        public decimal Quantidade { get; set; }
        
        /// <summary>
        /// Propriedade de relacionamento com o cadastro da ficha técnica relacionada aos produto
        /// </summary>
        public virtual FichaTecnica FichaTecnica { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com o cadastro do produto relacionado na ficha técnica atual
        /// </summary>
        public virtual Produto Produto { get; set; }
    }
}
