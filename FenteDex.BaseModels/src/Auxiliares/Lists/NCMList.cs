/*
 * List row for NCM codes: string id and description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class NCMList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }
}
