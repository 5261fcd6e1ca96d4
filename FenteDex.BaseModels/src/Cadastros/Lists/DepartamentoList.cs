/*
 * Row for a department list, with id, name and description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class DepartamentoList : ListBase
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public string Nome { get; set; }
    }
}
