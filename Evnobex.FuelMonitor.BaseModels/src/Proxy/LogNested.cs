/*
 * Holds a message and an exception text, and LogSource carries it as Nested.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public class LogNested : EntityProxyBase
    {
        public string Message { get; set; }
        public string Exception { get; set; }
    }
}
