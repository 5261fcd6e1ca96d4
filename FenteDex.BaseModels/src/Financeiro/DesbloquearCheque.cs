/*
 * Carries the ids and movement date used to unblock a cheque; it derives from EntityProxyBase
 * instead of EntityBase.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class DesbloquearCheque : EntityProxyBase
    {
        public long Id { get; set; }

        public long ContaId { get; set; }

        public System.DateTime DataMovimento { get; set; }

        public long TituloId { get; set; }
    }

}
