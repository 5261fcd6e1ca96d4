/*
 * Id and name pair for a commission campaign, used to fill a selection list.
 */
namespace FenteDex.BaseModels.Cadastros.Combos
{
    public class CampanhaComissionamentoCombo
    {
        public int Id { get; set; }

        public string Nome { get; set; }
    }
}
