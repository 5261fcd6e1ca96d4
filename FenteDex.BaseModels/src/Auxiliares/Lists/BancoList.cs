/*
 * List row for banks: string id and name.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class BancoList : ListBase
    {
        public string Id { get; set; }
        public string Nome { get; set; }
    }
}
