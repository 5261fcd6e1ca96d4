/*
 * Id and description pair for choosing a tax classification.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboClassTrib
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }
}
