/*
 * Selection-list entry for a point of sale, with its opening and closing times held as text.
 */
namespace FenteDex.BaseModels.Cadastros.Combos
{
    public class PDVCombo
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public string HorarioAbertura { get; set; }

        public string HorarioFechamento { get; set; }
    }
}
