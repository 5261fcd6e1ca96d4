/*
 * List row for CEST codes with id and description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class CESTList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }
}
