/*
 * Records one fuel unloading into a storage volume as the raw captured string plus start and end
 * readings. The start group and end group share the same measurement set: temperature, current
 * volume, volume at 20 °C, water volume and product height. DataHora_Captura is a separate
 * timestamp from the start and end times of the unloading.
 */
using System;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class Descarregamento : EntityBase
    {
        public int Id { get; set; }
        /// <summary>
        /// The raw text the readings belong to is kept alongside the parsed fields; nothing here
        /// keeps the two in sync.
        /// </summary>
        public string StringDescarga { get; set; }

        public Guid VolumeId { get; set; }
        public DateTime DataHora_Captura { get; set; }
        public DateTime DataHora_Inicio { get; set; }

        public decimal Temperatura_Inicio { get; set; }
        public decimal Volume_Atual_Inicio { get; set; }
        public decimal Volume_20C_Inicio { get; set; }
        public decimal Volume_Agua_Inicio { get; set; }
        public decimal Altura_Produto_Inicio { get; set; }

        public DateTime DataHora_Fim { get; set; }
        public decimal Temperatura_Fim { get; set; }
        public decimal Volume_Atual_Fim { get; set; }
        public decimal Volume_20C_Fim { get; set; }
        public decimal Volume_Agua_Fim { get; set; }
        public decimal Altura_Produto_Fim { get; set; }

        #region Propriedades de Relacionamento
        public virtual EstoqueVolume Volume { get; set; }


        #endregion
    }
}
