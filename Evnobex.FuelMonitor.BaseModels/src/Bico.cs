/*
 * Settings and running state of one nozzle of a monitor, held as auto-properties only. The
 * equipment-side CodigoMonitor is kept apart from the system Numero. It also stores running
 * totals, last-sale figures, two integer scale settings and three per-litre price levels numbered
 * 0 to 2.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Bico : EntityBase
    {
        public int       Id { get; set; }
        public Guid      MonitorId { get; set; }
        public String    CodigoMonitor { get; set; }
        public string    Descricao { get; set; }
        public bool      Desativado { get; set; }
        public int       EscalaQuantidade { get; set; }
        public int       EscalaValorUnitario { get; set; }
        public string    Numero { get; set; }
        public bool      PPAtivo { get; set; }
        /// <summary>
        /// Both PP timestamps are nullable, so they can stay empty whatever PPAtivo holds.
        /// </summary>
        public DateTime? PPAtivacao { get; set; }
        public DateTime? PPTimeOut { get; set; }
        public int       ProdutoId { get; set; }
        public int       Status { get; set; }
        public decimal   TotalQuantidade { get; set; }
        public decimal   TotalValor { get; set; }
        public decimal   UltimaQuantidade { get; set; }
        public decimal   UltimoValor { get; set; }
        public decimal   ValorLitro_Nivel0 { get; set; }
        public decimal   ValorLitro_Nivel1 { get; set; }
        public decimal   ValorLitro_Nivel2 { get; set; }

        public virtual MonitorCombustivel Monitor { get; set; }
    }
}
