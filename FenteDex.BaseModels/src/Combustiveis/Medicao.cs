/*
 * Stores one tank reading for a storage volume: the raw measurement string, its timestamp,
 * temperature, volumes (current, at 20 °C, complementary and water) and product and water heights.
 * It uses the same measurement set as the start and end readings of Descarregamento.
 */
using System;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class Medicao: EntityBase
    {
        public int Id { get; set; }
        public string StringMedicao { get; set; }
        /// <summary>
        /// Boolean flag carried with the reading; no logic in this class reads it.
        /// </summary>
        public bool IsRequeridoPdv { get; set; }
        public Guid VolumeId { get; set; }
        public DateTime DataHora_Movimento { get; set; }
        public decimal Temperatura { get; set; }
        public decimal Volume_Atual { get; set; }
        public decimal Volume_20C { get; set; }
        public decimal Volume_Complementar { get; set; }
        public decimal Volume_Agua { get; set; }
        public decimal Altura_Produto { get; set; }
        public decimal Altura_Agua { get; set; }

        #region Propriedades de Relacionamento
        public virtual EstoqueVolume Volume { get; set; }


        #endregion
    }
}
