/*
 * TransacaoList is a list row with Id, description and company key, all held as strings.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class TransacaoList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string EmpresaId { get; set; }
    }
}
