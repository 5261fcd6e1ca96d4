/*
 * Row for a holiday list, where DiaMes holds the day and month as text.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class FeriadoList : ListBase
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public string DiaMes { get; set; }
    }
}
