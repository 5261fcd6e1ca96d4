/*
 * Holds a rate for a pair of destination and origin states, each keyed by a short id, with both
 * Estado objects.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL26_DIFAL: EntityBase
    {
        public short IdDestino { get; set; }
        public short IdOrigem { get; set; }
        public decimal Aliquota { get; set; }

        public virtual Estado EstadoDestino { get; set; }
        public virtual Estado EstadoOrigem { get; set; }
    }
}
