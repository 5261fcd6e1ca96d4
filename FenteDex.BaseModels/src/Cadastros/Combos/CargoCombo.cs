/*
 * Id and name pair for a job role, used to fill a selection list.
 */
namespace FenteDex.BaseModels.Cadastros.Combos
{
    public class CargoCombo
    {
        public int Id { get; set; }

        public string Nome { get; set; }
    }
}
