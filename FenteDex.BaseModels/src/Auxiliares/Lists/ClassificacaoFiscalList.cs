/*
 * List row for fiscal classifications with a string id and description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class ClassificacaoFiscalList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }
}
