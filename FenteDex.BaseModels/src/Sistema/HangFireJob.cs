/*
 * HangFireJob keeps a job record: its arguments, invocation data, queue, state and state reason,
 * with creation, run and scheduler dates and an optional company.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class HangFireJob : EntityBase
    {
        public long Id { get; set; }
        public string Argumentos { get; set; }
        public string DadosInvocacao { get; set; }
        public DateTime DataCriacao { get; set; }        
        /// <summary>
        /// DataExecucao and DataHangFire are nullable, so they can be empty while DataCriacao, a
        /// non-nullable DateTime, always has a value.
        /// </summary>
        public DateTime? DataExecucao { get; set; }        
        public DateTime? DataHangFire { get; set; }
        public Guid? EmpresaId { get; set; }        
        public string Hash { get; set; }        
        public string Origem { get; set; }
        public string OrigemId { get; set; }        
        public string Queue { get; set; }        
        public string State { get; set; }        
        public string StateReason { get; set; }        
        public string Tipo { get; set; }

        public virtual Entidade Empresa { get; set; }
        public virtual Transacao Transacao { get; set; }
    }
}
