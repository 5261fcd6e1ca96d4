/*
 * Stored log entry. Unlike LogSource, its Nivel is a string rather than LogLevelEnum, and Excecao
 * and Mensagem are flat fields rather than a nested object.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class LogEvento : EntityBase
    {
        public long     Id { get; set; }
        public string   Chamada { get; set; }
        public DateTime DataHora { get; set; }
        public string   Excecao { get; set; }
        public string   Mensagem { get; set; }
        public string   Nivel { get; set; }
        public string   Origem { get; set; }
        public string   Sessao { get; set; }
    }
}
