/*
 * Scale-load product row with code, description and a Selecionado flag for its pick state.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class ProdutoCargaBalancaList : ListBase
    {
        public int ProdutoId { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public bool Selecionado { get; set; }
    }
}
