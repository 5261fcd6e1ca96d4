/*
 * Protocol record whose short Id matches the type of MonitorCombustivel.ProtocoloId, with the
 * Monitores collection that refers to it.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Protocolo : EntityBase
    {
        public short  Id { get; set; }
        public string Nome { get; set; }
        public string Tipo { get; set; }

        public virtual ICollection<MonitorCombustivel> Monitores { get; set; }
    }
}
