/*
 * Lookup of a string Id and Nome, with no relations.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPOperacaoFiscal : EntityBase
    {
        public string Id { get; set; }

        public string Nome { get; set; }
    }
}
