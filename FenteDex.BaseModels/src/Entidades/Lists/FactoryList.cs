/*
 * A list row type that only inherits the EntidadeListBase columns and adds none of its own.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class FactoryList : EntidadeListBase
    {
        public FactoryList()
        { }
    }
}
