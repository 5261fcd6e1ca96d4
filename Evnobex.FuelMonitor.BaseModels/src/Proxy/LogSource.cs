/*
 * Log item whose Level uses LogLevelEnum and whose message and exception sit in a separate
 * LogNested object, which may be null.
 */
using System;
using FenteDex.Library.BaseObjects;
using Evnobex.FuelMonitor.BaseModels.Enums;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public class LogSource : EntityProxyBase
    {
        public string Chamada { get; set; }
        public LogLevelEnum Level { get; set; }
        public LogNested Nested { get; set; }
        public string Origem { get; set; }
        public DateTime Time { get; set; }
    }
}
