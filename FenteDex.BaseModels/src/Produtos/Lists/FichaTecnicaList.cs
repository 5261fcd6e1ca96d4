/*
 * List row for a technical sheet, with its product description and yield.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class FichaTecnicaList : ListBase
    {
        public int Id { get; set; }
        public bool Customizavel { get; set; }
        public string Descricao { get; set; }
        public string ProdutoDescricao { get; set; }
        /// <summary>
        /// Double here, while the FichaTecnica entity stores Rendimento as decimal.
        /// </summary>
        public double Rendimento { get; set; }
        public bool RendimentoVariavel { get; set; }
    }
}
