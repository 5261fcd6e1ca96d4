/*
 * Stores one GTIN per product under a string Id, with a description, a package quantity and a
 * label flag, and points back to the product through int ProdutoId.
 */
#region Using Directives

using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.Produtos
{
    public class GTIN : EntityBase
    {
        #region Properties

        public string Id { get; set; }
        public int ProdutoId { get; set; }
        public string Descricao { get; set; }
        public int QuantidadeEmbalagem { get; set; }
        public bool SelecaoEtiqueta { get; set; }
        public virtual Produto Produto { get; set; }

        #endregion
    }
}
