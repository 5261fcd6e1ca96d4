/*
 * Reports whether a company's financial movements on a given day are blocked, by looking for a
 * closing timestamp in the blocked-movements table.
 */
using System;
using FenteDex.EFModel;
using System.Data.Entity;
using FenteDex.Repository.Base;

namespace FenteDex.Repository.Financeiro
{
    public class MovimentacoesPCBloqueadasRepository : RepositoryCommom
    {
        public MovimentacoesPCBloqueadasRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        public bool IsDataBloqueada(Guid empresaid, DateTime data)
        {
            // The date is formatted as yyyy/MM/dd, so only the calendar day is compared and the
            // time of day is ignored.
            var strselect = "SELECT a.fin15_datahorafechamento FROM [fin15_movimentacoespc-bloqueadas] a WHERE " +
                $"(a.ent01_empresaid = '{empresaid}') " +
                $"AND (a.fin15_datamovimento = '{data:yyyy/MM/dd}')";
            var status = QueryFirstOrDefault<DateTime?>(strselect, null);

            // Only a non-null closing timestamp counts as blocked.
            return status.HasValue;
        }
    }
}
