/*
 * Records one tank delivery as before-and-after pairs of height, temperature, volume, volume at 20
 * °C and water volume, plus start and end dates. The tank is referenced three ways: by the
 * equipment-side TanqueCodigo, by TanqueId and by the Tanque navigation property.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Descarga : EntityBase
    {
        public long Id { get; set; }
        public decimal AlturaInicial { get; set; }
        public decimal AlturaFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataMovimento { get; set; }
        /// <summary>
        /// Unlike the other dates, DataSync is nullable, so a record can exist before any sync time
        /// is set.
        /// </summary>
        public DateTime? DataSync { get; set; }
        public string StrFull { get; set; }
        public string TanqueCodigo { get; set; }
        public Guid TanqueId { get; set; }
        public decimal TemperaturaInicial { get; set; }
        public decimal TemperaturaFinal { get; set; }
        public decimal Volume20cInicial { get; set; }
        public decimal Volume20cFinal { get; set; }
        public decimal VolumeAguaInicial { get; set; }
        public decimal VolumeAguaFinal { get; set; }
        public decimal VolumeInicial { get; set; }
        public decimal VolumeFinal { get; set; }

        public virtual Tanque Tanque { get; set; }
    }
}
