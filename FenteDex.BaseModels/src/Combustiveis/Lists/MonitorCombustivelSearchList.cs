/*
 * Search row extending ListBase linking a card Id to a monitor Guid with description and memory
 * position.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class MonitorCombustivelSearchList : ListBase
    {
        public string CartaoId { get; set; }
        public Guid MonitorId { get; set; }
        public string Descricao { get; set; }
        public string PosicaoMemoria { get; set; }
    }
}
