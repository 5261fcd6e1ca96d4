/*
 * Id and description pair listing technical sheets for selection.
 */
namespace FenteDex.BaseModels.Produtos.Combos
{
    public class ComboFichaTecnica
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
