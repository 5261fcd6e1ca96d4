/*
 * Plain data record with only auto-properties and no logic, so every value is whatever the caller
 * or data layer assigns. It holds a nozzle code, a timestamp, paired initial and final totalizer
 * readings, quantity and price figures and the raw StrFull text. MonitorId and Monitor both refer
 * to the owning MonitorCombustivel.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Abastecimento : EntityBase 
    {
        public long      Id { get; set; }
        public string    BicoCodigo { get; set; }
        public DateTime  DataMovimento { get; set; }
        public decimal   EncerranteInicial { get; set; }
        public decimal   EncerranteFinal { get; set; }
        public string    IdentFid1 { get; set; }
        public string    IdentFid2 { get; set; }
        public Guid      MonitorId { get; set; }
        public decimal   Quantidade { get; set; }
        public string    StrFull { get; set; }
        public string    TipoUso { get; set; }
        public decimal   ValorTotal { get; set; }          
        public decimal   ValorUntiario { get; set; }
        public decimal   ValorUnitarioOriginal { get; set; }
        public string    VinculoInfo { get; set; }

        public virtual MonitorCombustivel Monitor { get; set; }
    }
}
