/*
 * Group list row keyed by a string id, carrying a GrupoId, a Tipo text and a Sistema flag.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class ProdutoGrupoList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string GrupoId { get; set; }
        public string Tipo { get; set; }
        public bool Sistema { get; set; }
    }
}
