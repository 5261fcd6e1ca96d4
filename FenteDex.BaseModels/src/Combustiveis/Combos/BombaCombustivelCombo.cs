/*
 * Plain combo row for pickers, not an EntityBase, carrying a pump's id, label and monitor details
 * including the monitor's address.
 */
using System;
using FenteDex.BaseModels.Combustiveis;

namespace FenteDex.BaseModels.Combustiveis.Combos
{
    public class BombaCombustivelCombo
    {
        public int Id { get; set; }
        public string Descricao { get; set; }

        public bool IntegradoMonitor { get; set; }
        public string MonitorEndereco { get; set; }
        public Guid? MonitorId { get; set; }
        public bool PrecosPorNiveis { get; set; }
    }
}
