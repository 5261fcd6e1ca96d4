/*
 * Daily balance row for a chart-of-accounts entry. It holds that day's credit and debit totals,
 * the day's result and the running result, an optional reconciliation date with its user, and
 * flags for events and notes.
 */
using System;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class PlanoDeContaSaldoList : ListBase
    {
        #region Properties & Lookup

        public DateTime Data { get; set; }
        public Guid EmpresaId { get; set; }
        public DateTime? DataConciliacao { get; set; }        
        public bool Partida { get; set; }        
        public bool PossuiEventos { get; set; }
        public bool PossuiObservacao { get; set; }
        public decimal ResultadoDia { get; set; }
        public decimal ResultadoAcumulado { get; set; }
        public decimal TotalCredito { get; set; }
        public decimal TotalDebito { get; set; }
        public string UsuarioConciliacao { get; set; }

        #endregion
    }
}
