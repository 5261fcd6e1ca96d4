/*
 * Selection-list entry for a unit of measure, keyed by a text id.
 */
namespace FenteDex.BaseModels.Cadastros.Combos
{
    public class UnidadeMedidaCombo
    {
        public string Id { get; set; }

        public string Descricao { get; set; }
    }
}
