using FenteDex.Library.BaseObjects;
using FenteDex.Library.Settings;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    /// <summary>
    /// Selection entry for tax classifications.
    /// </summary>
    public class ComboClassTrib
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }
}
