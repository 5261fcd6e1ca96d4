/*
 * A list row type for companies that uses only the inherited EntidadeListBase columns.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class EmpresaList : EntidadeListBase
    {
        public EmpresaList()
        { }
    }
}
