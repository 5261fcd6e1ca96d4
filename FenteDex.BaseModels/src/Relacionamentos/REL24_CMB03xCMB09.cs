/*
 * Places an identification card, keyed by string, at a memory position string in a fuel monitor
 * keyed by Guid, holding both related objects.
 */
using System;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL24_CMB03xCMB09 : EntityBase
    {
        public string CartaoId { get; set; }
        public Guid MonitorId { get; set; }
        public string PosicaoMemoria { get; set; }

        public virtual CartaoIdentFid Cartao { get; set; }
        public virtual MonitorCombustivel Monitor { get; set; }
    }
}
