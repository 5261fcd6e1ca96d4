/*
 * Row for a GrupoTicketCarSmart list, with id and name.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class GrupoTicketCarSmartList : ListBase
    {
        public int Id { get; set; }

        public string Nome { get; set; }
    }
}
