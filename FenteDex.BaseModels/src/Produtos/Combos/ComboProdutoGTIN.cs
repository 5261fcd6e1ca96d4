/*
 * GTIN selection entry keyed by a string id, with a quantity.
 */
namespace FenteDex.BaseModels.Produtos.Combos
{
    public class ComboProdutoGTIN
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
    }
}
