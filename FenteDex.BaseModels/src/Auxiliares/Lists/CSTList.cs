/*
 * List row for CST codes with id, description and owning TributoId.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class CSTList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string TributoId { get; set; }
    }
}
