/*
 * One tank reading: product and water heights, temperature, several volume figures and the raw
 * StrFull text. It is linked to its tank by TanqueCodigo, TanqueId and the Tanque reference.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Medicao : EntityBase
    {
        public long Id { get; set; }
        public decimal AlturaAgua { get; set; }
        public decimal AlturaProduto { get; set; }
        public DateTime DataMovimento { get; set; }
        /// <summary>
        /// DataSync is nullable while DataMovimento is not, so a reading always has a movement time
        /// but may lack a sync time.
        /// </summary>
        public DateTime? DataSync { get; set; }
        public bool PrimeiraLeitura { get; set; }
        public string StrFull { get; set; }
        public string TanqueCodigo { get; set; }
        public Guid TanqueId { get; set; }
        public decimal Temperatura { get; set; }
        public decimal Volume { get; set; }
        public decimal Volume20c { get; set; }
        public decimal VolumeAgua { get; set; }
        public decimal VolumeComplementar { get; set; }

        public virtual Tanque Tanque { get; set; }
    }
}
