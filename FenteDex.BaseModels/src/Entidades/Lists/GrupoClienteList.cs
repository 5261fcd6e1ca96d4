/*
 * A customer-group list row that adds an integer Quantidade to the inherited EntidadeListBase
 * columns.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class GrupoClienteList : EntidadeListBase
    {
        public GrupoClienteList()
        { }

        public int Quantidade { get; set; }
    }
}
