/*
 * Pairs a raw StrFull text with a Motivo string under a numeric Id and, unlike Abastecimento, has
 * no link to a monitor.
 */
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class AbastecimentoIgnorado : EntityBase
    {
        public long    Id { get; set; }
        public string  Motivo { get; set; }
        public string  StrFull { get; set; }     
    }
}
