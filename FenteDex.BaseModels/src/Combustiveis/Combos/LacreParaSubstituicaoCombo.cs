/*
 * Plain id and seal-number pair for choosing a seal to replace.
 */
namespace FenteDex.BaseModels.Combustiveis.Combos
{
    public class LacreParaSubstituicaoCombo
    {
        public int Id { get; set; }
        public string NumeroLacre { get; set; }
    }
}
