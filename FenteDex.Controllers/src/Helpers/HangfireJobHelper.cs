/*
 * Records in the sis18_hangfirejobs table the outcome of Hangfire jobs that end in the Succeeded
 * or Failed state, as a global job filter that reacts to state changes. The table row is found
 * through the second job argument, which must parse as a long id. After storing the state and any
 * failure text, the filter re-queues the oldest 'enqueued' row of the same company and type. Every
 * database error is logged and swallowed.
 */
using Hangfire.Server;
using Hangfire.States;
using Hangfire.Storage;
using NLog;
using System;
using System.Data.Common;
using FenteDex.EFModel;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Extensions;

using Hangfire;
using Hangfire.Common;


namespace FenteDex.Controllers.Helpers
{
    public class HangfireJobHelper : JobFilterAttribute, IApplyStateFilter
    {
        private Logger _logger;
        private readonly AppConfig _appConfig;

        /// <summary>
        /// The configuration supplies the tenant id used to open the database connection for each
        /// state change.
        /// </summary>
        public HangfireJobHelper(AppConfig appconfig)
        {
            _appConfig = appconfig;
        }

        /// <summary>
        /// Created on first use and named after the runtime type, so a subclass logs under its own
        /// name.
        /// </summary>
        public Logger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = LogManager.GetLogger(GetType().FullName);
                }
                return _logger;
            }
        }

        /// <summary>
        /// Runs after Hangfire applies a new state. The SQL goes through its own tenant connection
        /// rather than the passed transaction, so these updates commit independently of Hangfire's
        /// storage.
        /// </summary>
        public void OnStateApplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
            try
            {
                // Processing and enqueued transitions are ignored; only final outcomes touch the
                // table.
                if (context.NewState.Name == SucceededState.StateName || context.NewState.Name == FailedState.StateName)
                {
                    if (context.BackgroundJob.Job == null) { return; }
                    // Jobs without at least two arguments have no row id to update.
                    if (context.BackgroundJob.Job.Args.Count < 2) { return; }

                    // For example, an argument that prints as "42" updates row 42, while a
                    // non-numeric value ends the method without any database access.
                    if (!long.TryParse(context.BackgroundJob.Job.Args[1].ToString(), out long hangfireid)) { return; }

                    using (var cnn = ModelDbConnectionFactory.CreateDbConnection(_appConfig.Tenant.Id))
                    {
                        string failedMessage = "";
                        cnn.Open();

                        // The failure text stays empty for succeeded jobs or failures without an
                        // exception, and is then written as NULL.
                        if (context.NewState.Name == FailedState.StateName)
                        {
                            if (context.NewState is FailedState failedState)
                            {
                                if (failedState.Exception != null)
                                {
                                    failedMessage = failedState.Exception.FullMessageException();
                                }
                            }
                        }

                        using (var cmd = cnn.CreateCommand())
                        {
                            // GETDATE() stamps the execution time on the database server, not on
                            // the worker's clock.
                            cmd.CommandText = "UPDATE sis18_hangfirejobs SET sis18_dataexecucao = GETDATE(), sis18_state = @state , sis18_statereason = @statereason WHERE " +
                                "sis18_id = @id";
                            AddParameter(cmd, "@state", context.NewState.Name);
                            AddParameter(cmd, "@statereason", !string.IsNullOrEmpty(failedMessage) ? failedMessage : null);
                            AddParameter(cmd, "@id", hangfireid);
                            cmd.ExecuteNonQuery();
                        }

                        // Releases the next waiting job of the same kind. For example, if row 7
                        // just finished for company 3 and type A, and rows 9 and 12 of company 3
                        // and type A are 'enqueued', row 9 gets a fresh creation date and its
                        // state set to NULL.
                        using (var cmd = cnn.CreateCommand())
                        {
                            cmd.CommandText = @"UPDATE sis18_hangfirejobs SET sis18_datacriacao = GETDATE(), sis18_state = NULL WHERE " +
                              "sis18_id = (SELECT MIN (sh.sis18_id) FROM sis18_hangfirejobs sh " +
                              "INNER JOIN (SELECT sh.ent01_empresaid, sh.sis18_tipo FROM sis18_hangfirejobs sh WHERE " +
                              "sh.sis18_id = @id) shx ON shx.ent01_empresaid = sh.ent01_empresaid AND shx.sis18_tipo = sh.sis18_tipo " +
                              "WHERE sh.sis18_state = 'enqueued');";
                            AddParameter(cmd, "@id", hangfireid);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Erro ao atualizar o status do JOB do Hangfire.");
            }
        }

        /// <summary>
        /// A null value is converted to DBNull.Value, so the parameter is sent as SQL NULL rather
        /// than being left without a value.
        /// </summary>
        private static void AddParameter(DbCommand cmd, string name, object value)
        {
            var parameter = cmd.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(parameter);
        }

        /// <summary>
        /// Leaving a state needs no bookkeeping, so this is intentionally empty.
        /// </summary>
        public void OnStateUnapplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
        }
    }
}
