/*
 * Id and name pair for a department, used to fill a selection list.
 */
namespace FenteDex.BaseModels.Cadastros.Combos
{
    public class DepartamentoCombo
    {
        public int Id { get; set; }

        public string Nome { get; set; }
    }
}
