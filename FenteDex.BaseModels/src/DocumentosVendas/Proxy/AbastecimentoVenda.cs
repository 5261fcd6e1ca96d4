/*
 * Proxy with a monitor id, monitor URL and VinculoInfo text.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Proxy
{
    public class AbastecimentoVenda : EntityProxyBase
    {
        public Guid MonitorId { get; set; }
        public string MonitorUrl { get; set; }
        public string VinculoInfo { get; set; }
    }
}
