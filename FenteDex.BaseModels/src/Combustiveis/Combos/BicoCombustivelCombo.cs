/*
 * Holds one nozzle choice as an Id paired with fuel and nozzle number text.
 */
namespace FenteDex.BaseModels.Combustiveis.Combos
{
    public class BicoCombustivelCombo
    {
        public int Id { get; set; }
        public string Combustivel { get; set; }

        public string NumeroBico { get; set; }
    }
}
