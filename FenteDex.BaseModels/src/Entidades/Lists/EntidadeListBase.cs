/*
 * Abstract base for every list row type here, holding the shared columns. City and state arrive as
 * plain strings, and DataExclusao stays null unless the row has an exclusion date.
 */
using System;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public abstract class EntidadeListBase : Library.BaseObjects.ListBase
    {
        public Guid Id { get; set; }
        public string Alias { get; set; }
        public string Codigo { get; set; }
        public DateTime? DataExclusao { get; set; }
        public Boolean Desativado { get; set; }
        public string Matricula { get; set; }
        public string Nome { get; set; }
        public string NomeFantasia { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
    }
}
