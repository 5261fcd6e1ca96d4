/*
 * Filter bag that combines id strings, a DateTime range and a Pendentes flag.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    /// <summary>
    /// Parametros para filtros.
    /// </summary>
    public class QueryParams
    {
        public string BicoId { get; set; }
        public string ClienteId { get; set; }
        /// <summary>
        /// DataInicial and DataFinal are not nullable, so an unset value reads as DateTime.MinValue
        /// instead of null.
        /// </summary>
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        /// <summary>
        /// Times of day are separate strings here; nothing in this class parses them or merges them
        /// with the dates.
        /// </summary>
        public string HorarioInicial { get; set; }
        public string HorarioFinal { get; set; }
        public string MonitorId { get; set; }
        public string OperadorId { get; set; }
        public bool Pendentes { get; set; }
        public string Tipo { get; set; }
        public string VinculoInfo { get; set; }
    }
}
