/*
 * Product entry with a 64-bit id and combined code-and-description text.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class ProdutoDualList : ListBase
    {
        public long Id { get; set; }
        public string CodigoDescricao { get; set; }
    }
}
