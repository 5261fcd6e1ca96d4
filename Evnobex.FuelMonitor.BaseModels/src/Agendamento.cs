/*
 * Command record queued for a monitor with no behaviour of its own. DataSolicitacao is a
 * non-nullable DateTime and so always has a value, while DataExecucao can be left null. Status,
 * Tentativas and Resposta carry the progress and the outcome.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class Agendamento : EntityBase
    {
        public int       Id { get; set; }
        public string    Comando { get; set; }
        public DateTime? DataExecucao { get; set; }
        public DateTime  DataSolicitacao { get; set; }
        public string    MonitorComando { get; set; }
        public Guid      MonitorId { get; set; }
        public string    Parametro { get; set; }
        public string    Resposta { get; set; }
        public int       Status { get; set; }
        public int       Tentativas { get; set; }
        public decimal   Valor { get; set; }
    }
}
