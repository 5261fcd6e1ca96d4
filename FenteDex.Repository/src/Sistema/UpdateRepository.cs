/*
 * Supplies the holding id of the configured company with the lowest Codigo, and the message queue
 * URL from the system information table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Entidades;
using FenteDex.Repository.Entidades;

namespace FenteDex.Repository.Sistema
{
    public class UpdateRepository : RepositoryCommom
    {

        public Guid Holding()
        {
            using (var repo = new EmpresaRepository())
            {
                var cnf = repo.GetEmpresasConfiguradas()?.OrderBy(x => x.Codigo)?.FirstOrDefault()?.HoldingId;
                // Guid.Empty when no company is configured or the first has no HoldingId.
                return cnf.HasValue ? cnf.GetValueOrDefault() : Guid.Empty;

            }
        }

        public string UrlMQ()
        {
            try
            {
                var cmdText = "SELECT inf.sis00_mqurl FROM dbo.sis00_informacoesdosistema inf ";
                return QueryFirstOrDefault<string>(cmdText);
            }
            catch (Exception ex)
            {
                // Errors are logged and become an empty string, while an empty table gives null.
                Logger.Error(ex, "Get URL MQ");
            }

            return string.Empty;
        }
    }
}
