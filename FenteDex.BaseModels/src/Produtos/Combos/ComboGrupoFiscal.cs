/*
 * Id and description pair listing fiscal groups for selection.
 */
namespace FenteDex.BaseModels.Produtos.Combos
{
    public class ComboGrupoFiscal
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
