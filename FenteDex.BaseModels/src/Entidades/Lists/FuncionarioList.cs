/*
 * An employee list row that adds two flags, OperadorCaixa and Vendedor, to the inherited
 * EntidadeListBase columns.
 */
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Exceptions;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public	class FuncionarioList : EntidadeListBase
    {
        public FuncionarioList()
        { }

        public bool OperadorCaixa { get; set; }
        public bool Vendedor { get; set; }
    }
}
