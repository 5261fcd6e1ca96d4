/*
 * Id and description of a CST for a picker, with its TipoTributacao text.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboCST
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string TipoTributacao { get; set; }
    }
}
