/*
 * Batch message carrying a monitor Guid, a client id string and that monitor's TanquesSyncData
 * entries.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class TanquesSync
    {
        public Guid MonitorId { get; set; }

        public string ClienteId { get; set; }

        public IEnumerable<TanquesSyncData> Tanques { get; set; }
    }
}
