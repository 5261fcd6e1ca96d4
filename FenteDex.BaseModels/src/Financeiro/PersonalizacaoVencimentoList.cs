/*
 * Lightweight list row with only the id and description of a due-date customization.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class PersonalizacaoVencimentoList : ListBase
    {
        public int Id { get; set; }

        public string Descricao { get; set; }
    }
}
