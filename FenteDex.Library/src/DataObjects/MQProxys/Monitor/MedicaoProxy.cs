/*
 * Data-only record of one reading: an int Id, the raw StringMedicao text, a flag, a Guid VolumeId,
 * a timestamp, and temperature, volume and height figures.
 */
using System;


namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class MedicaoProxy
    {
        public int Id { get; set; }
        public string StringMedicao { get; set; }
        public bool IsRequeridoPdv { get; set; }
        public Guid VolumeId { get; set; }
        public DateTime DataHora_Movimento { get; set; }
        /// <summary>
        /// These measurements are decimal, so they keep exact base-10 digits instead of being
        /// rounded to binary fractions as double would.
        /// </summary>
        public decimal Temperatura { get; set; }
        public decimal Volume_Atual { get; set; }
        public decimal Volume_20C { get; set; }
        public decimal Volume_Complementar { get; set; }
        public decimal Volume_Agua { get; set; }
        public decimal Altura_Produto { get; set; }
        public decimal Altura_Agua { get; set; }
    }
}
