/*
 * Holds one pending reconciliation item for a current account: date, description, document, type
 * and value, tied to its ContaCorrente and a reconciliation document id.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class PendenciaConciliacaoCC : EntityBase
    {
        public long Id { get; set; }

        public string DocumentoConciliacaoId { get; set; }

        public int ContaCorrenteId { get; set; }

        public System.DateTime Data { get; set; }

        public string Descricao { get; set; }

        public string Documento { get; set; }

        public string Tipo { get; set; }

        public decimal Valor { get; set; }

        public virtual ContaCorrente ContaCorrente { get; set; }
    }
}
