/*
 * Groups custom prices by product: each ValoresInfo lists the card ids that share one value type
 * and value.
 */
using System.Collections.Generic;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public class MonitorPrecoPesonalizado
    {
        public int   ProdutoId { get; set; }
        public List<ValoresInfo> ValoresInfo { get; set; }
    }

    public class ValoresInfo
    {
        public List<string> CartaoIdentFidId { get; set; }
        public int          TipoValor { get; set; }
        public decimal      Valor { get; set; }
    }
}
