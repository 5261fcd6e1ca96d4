/*
 * Manages sis18_hangfirejobs, a table of jobs that are passed on to Hangfire. ODataList feeds a
 * filterable list from a view limited to one company. CreatePendingJobs takes each row with no
 * execution date and no state and sends it to the stored procedure sp_hangfire_createjob. The
 * DeleteJob overloads remove rows either by origin id and type or by row id.
 */
using Dapper;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.Http.OData.Query;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using System.Dynamic;

namespace FenteDex.Repository.Sistema
{
    public class HangfireJobsRepository : RepositoryBase<HangFireJob>
    {
        public HangfireJobsRepository() : base(null) { }
        /// <summary>
        /// Lets a caller pass an existing ModelDb context to the base repository; the parameterless
        /// constructor passes null instead.
        /// </summary>
        public HangfireJobsRepository(ModelDb modelcontext = null) :base(modelcontext)
        {
        }

        public ODataSource<HangFireJobList> ODataList(ODataQueryOptions<HangFireJobList> options, string empresaId)
        {
            // Single quotes in empresaId are doubled before it goes into the literal. A null
            // empresaId becomes an empty string through interpolation, giving EmpresaId = ''.
            String query = @"SELECT Id ," +
                "DataCriacao ," +
                "DataExecucao ," +
                "OrigemId ,"+
                "StateReason ," +
                "State ," +
                "Tipo ," +
                "TransacaoId "+
                $" FROM View_List_HangFireJobs WHERE EmpresaId = '{empresaId?.Replace("'", "''")}' ORDER BY DataCriacao DESC";
            return ToODataSource<HangFireJobList>(query, options);
        }

        public void CreatePendingJobs()
        {
            var sql = "SELECT sh.sis18_id Id, sh.sis18_arguments Argumentos, sh.sis18_invocationdata DadosInvocacao, sh.sis18_queue Queue " +
                "FROM sis18_hangfirejobs sh " +
                "WHERE sh.sis18_dataexecucao IS NULL AND sh.sis18_state IS NULL";
            // Rows are sent one at a time. If the procedure fails partway through, the rows before
            // it have already been submitted.
            foreach(var p in Query<HangFireJob>(sql))
            {
                var pparams = new DynamicParameters();
                // The token [sis18id] in the stored arguments is replaced with the row's own id,
                // so for row 42 every [sis18id] becomes 42 before the job is created.
                p.Argumentos = p.Argumentos.Replace("[sis18id]", p.Id.ToString());
                pparams.Add("@id", p.Id);
                pparams.Add("@invocationData", p.DadosInvocacao);
                pparams.Add("@arguments", p.Argumentos);
                pparams.Add("@queue", p.Queue);
                ExecuteSqlCommand("sp_hangfire_createjob", System.Data.CommandType.StoredProcedure, pparams);
            }
        }

        public bool DeleteJob(string idorigem, string tipo)
        {
            // Returns true when at least one row matched both the origin id and the type.
            return ExecuteSqlCommand("DELETE FROM dbo.sis18_hangfirejobs WHERE sis18_origemid = @idorigem AND sis18_tipo = @tipo", CommandType.Text, new DynamicParameters(new { idorigem, tipo })) > 0;
        }

        public void DeleteJob(long id)
        {
            // The id is a long, so it is formatted straight into the statement. Unlike the other
            // overload, this one returns no row count.
            var sql = String.Format(@"DELETE FROM dbo.sis18_hangfirejobs WHERE sis18_id = {0}", id);
            ExecuteSqlCommand(sql, CommandType.Text);
        }

    }
}
