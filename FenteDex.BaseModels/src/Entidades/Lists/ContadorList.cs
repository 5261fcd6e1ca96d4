/*
 * A list row type that adds nothing to the columns inherited from EntidadeListBase.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class ContadorList : EntidadeListBase
    {
        public ContadorList()
        { }
    }
}
