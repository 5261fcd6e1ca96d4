/*
 * Like PrecoPersonalizado, but scoped to a monitor and nozzle code instead of a product and
 * identifier, and it carries a PrecoVenda next to Valor.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class PrecoPersonalizadoVenda : EntityBase
    {
        public string   BicoCodigo { get; set; }
        public int      CasasDecimais { get; set; }
        public Guid     MonitorId { get; set; }
        public int      Nivel { get; set; }
        public decimal  PrecoVenda { get; set; }
        public int      TipoValor { get; set; }
        public decimal  Valor { get; set; }       
    }
}
