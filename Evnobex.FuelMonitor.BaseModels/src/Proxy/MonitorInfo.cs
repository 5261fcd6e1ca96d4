/*
 * Flattened view of a monitor: its identifying fields plus lists of nozzle summaries and
 * protocols.
 */
using System;
using System.Collections.Generic;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public class MonitorInfo
    {
        public Guid   Id { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Nome { get; set; }
        public List<BicoData> Bicos { get; set; }
        /// <summary>
        /// Protocolos holds the Protocolo entity itself, not a proxy type.
        /// </summary>
        public List<Protocolo> Protocolos { get; set; }
    }

    /// <summary>
    /// Copies only the id, code, status, totals and last-sale fields of Bico, leaving out its
    /// settings and price levels.
    /// </summary>
    public class BicoData
    {
        public int    BicoId { get; set; }
        public String BicoCodigo { get; set; }
        public int    Status { get; set; }
        public decimal TotalQuantidade { get; set; }
        public decimal TotalValor { get; set; }
        public decimal UltimaQuantidade { get; set; }
        public decimal UltimoValor { get; set; }
    }
}
