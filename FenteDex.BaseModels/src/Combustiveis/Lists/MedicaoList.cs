/*
 * Row type extending ListBase for one tank measurement: product, raw measurement string, two
 * flags, a VolumeId, and the time, temperature, volumes and product and water heights of that
 * reading.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class MedicaoList : ListBase
    {
        public int Id { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoNome { get; set; }
        public string StringMedicao { get; set; }
        public bool IsRequeridoPdv { get; set; }
        public bool IsPrimeiraLeituraDoDia { get; set; }
        public Guid VolumeId { get; set; }

        /// <summary>
        /// One reading per row, so unlike DescarregamentoList there are no _Inicio and _Fim pairs.
        /// </summary>
        public DateTime DataHora_Movimento { get; set; }
        public double Temperatura { get; set; }
        public double Volume_Atual { get; set; }
        public double Volume_20C { get; set; }
        public double Volume_Complementar { get; set; }
        public double Volume_Agua { get; set; }
        public double Altura_Produto { get; set; }
        public double Altura_Agua { get; set; }
    }
}
