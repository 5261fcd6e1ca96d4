/*
 * Tank record belonging to one monitor through MonitorId and Monitor, and holding its Descarga and
 * Medicao collections.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Tanque : EntityBase
    {
        public Guid   Id { get; set; }

        /// <summary>
        /// Índice do tanque no equipamento
        /// </summary>
        public string CodigoMonitor { get; set; }
        public string Descricao { get; set; }
        public bool   Desativado { get; set; }
        /// <summary>
        /// Estoque is nullable, so a tank can exist with no stock figure recorded.
        /// </summary>
        public decimal? Estoque { get; set; }
        /// <summary>
        /// Número interno do sistema
        /// </summary>
        public string Numero { get; set; }

        public Guid    MonitorId { get; set; }
        /// <summary>
        /// Like the monitor's collections, these start null until assigned or loaded.
        /// </summary>
        public virtual ICollection<Descarga> Descargas { get; set; }        
        public virtual ICollection<Medicao> Medicoes { get; set; }
        public virtual MonitorCombustivel Monitor { get; set; }
    }
}
