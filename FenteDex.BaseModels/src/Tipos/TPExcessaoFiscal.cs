/*
 * Flat row with an int Id and string Tipo and Valor, and no relations.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPExcessaoFiscal : EntityBase
    {
        public int Id { get; set; }
        public string Tipo { get; set; }
        public string Valor { get; set; }
    }
}
