/*
 * Row type extending ListBase for one unloading record, holding a start and an end set of tank
 * readings (time, temperature, current volume, volume at 20C, water volume, product height), the
 * unloaded volume and a VolumeId.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class DescarregamentoList : ListBase
    {
        public int Id { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoNome { get; set; }
        public string StringDescarga { get; set; }
        public Guid VolumeId { get; set; }

        /// <summary>
        /// These DateTime properties are not nullable, so an unset one holds DateTime.MinValue.
        /// </summary>
        public DateTime DataHora_Captura { get; set; }
        public DateTime DataHora_Inicio { get; set; }
        public double Temperatura_Inicio { get; set; }
        public double Volume_Atual_Inicio { get; set; }
        public double Volume_20C_Inicio { get; set; }
        public double Volume_Agua_Inicio { get; set; }
        public double Altura_Produto_Inicio { get; set; }
        public DateTime DataHora_Fim { get; set; }
        public double Temperatura_Fim { get; set; }
        public double Volume_Atual_Fim { get; set; }
        public double Volume_20C_Fim { get; set; }
        public double Volume_Agua_Fim { get; set; }
        public double Altura_Produto_Fim { get; set; }
        /// <summary>
        /// Stored as given; nothing in this class computes it from the _Inicio and _Fim volumes.
        /// </summary>
        public double Volume_Descarregado { get; set; }
    }
}
