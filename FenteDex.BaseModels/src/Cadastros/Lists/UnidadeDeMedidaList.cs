/*
 * Row for a unit-of-measure list keyed by text, with a Sistema flag.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class UnidadeDeMedidaList : ListBase
    {
        public string Id { get; set; }

        public string Descricao { get; set; }

        public bool Sistema { get; set; }
    }
}
