/*
 * Row type extending ListBase for a fuel pump, with a string Id, a Desativado flag and descriptive
 * text fields.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class BombaCombustivelList : ListBase
    {
        /// <summary>
        /// Every string here starts as null through default! until it is set.
        /// </summary>
        public string Id { get; set; } = default!;
        public bool Desativado { get; set; }
        public string Fabricante { get; set; } = default!;
        public string Modelo { get; set; } = default!;
        public string MonitorDescricao { get; set; } = default!;
        public string Numero { get; set; } = default!;
        public string Serie { get; set; } = default!;
    }
}
