/*
 * Holds one measuring ruler choice as an Id with its description.
 */
namespace FenteDex.BaseModels.Combustiveis.Combos
{
    public class ReguaMedicaoCombo
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
