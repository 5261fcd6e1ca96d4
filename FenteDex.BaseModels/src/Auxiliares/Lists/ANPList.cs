/*
 * List row for ANP codes: string id, CodigoANP and Produto.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class ANPList : ListBase
    {
        public string Id { get; set; }
        public string CodigoANP { get; set; }
        public string Produto { get; set; }
    }
}
