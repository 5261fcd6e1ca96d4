using System;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

using Hangfire;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;

using Evnobex.FuelMonitor.Repository;


namespace Evnobex.FuelMonitor.Api
{
    public class StartJobService : IHostedService
    {
        private Task _executingTask;
        private readonly CancellationTokenSource _stoppingCts = new CancellationTokenSource();

        public StartJobService()
        {
        }

        public virtual Task StartAsync(CancellationToken cancellationToken)
        {
            // StartAsync returns while this runs, so startup does not wait for the cleanup.
            _executingTask = Task.Run(() =>
            {
                var monitoring = JobStorage.Current.GetMonitoringApi();
                // The count is read before the page is fetched, so jobs that begin processing in
                // between are not deleted.
                int jobCount = (int)monitoring.ProcessingCount();
                var list = monitoring.ProcessingJobs(0, jobCount);
                foreach (var job in list)
                {
                    BackgroundJob.Delete(job.Key);
                }

                // Queued after the deletions so the fresh monitor start is not removed by them.
                BackgroundJob.Enqueue<MonitoresRepository>(x => x.StartMonitors(false));
            }, cancellationToken);

            // If the task is completed then return it, this will bubble cancellation and failure to the caller
            if (_executingTask.IsCompleted)
            {
                return _executingTask;
            }
            // Otherwise it's running
            return Task.CompletedTask;
        }

        public virtual async Task StopAsync(CancellationToken cancellationToken)
        {
            // Stop called without start
            if (_executingTask == null)
            {
                return;
            }

            try
            {
                // Signal cancellation to the executing method
                _stoppingCts.Cancel();
            }
            finally
            {
                // Wait until the task completes or the stop token triggers
                await Task.WhenAny(_executingTask, Task.Delay(-1, cancellationToken));
            }
        }

        /// <summary>
        /// 清除Hangfire数据库
        /// </summary>
        /// <param name="dbcnn">连接串</param>
        /// <param name="schemaname">架构名</param>
        public static void HangfireCleanUp(string dbcnn, string schemaname)
        {
            // Any other failure is swallowed, so a first start, whose database the migrations create
            // only later, still goes on.
            try
            {
                // Doubling "]" keeps the name inside the bracket quoting used by every statement
                // below; a null name becomes the empty string.
                schemaname = (schemaname ?? string.Empty).Replace("]", "]]");
                using SqlConnection conn = new SqlConnection(dbcnn);
                conn.Open();
                // A table, constraint or schema already gone (a first start, or a cleanup cut short
                // before) is skipped alone, so the statements after it still run.
                void Drop(string sql)
                {
                    try { conn.ExecuteNonQuery(sql); }
                    catch (SqlException ex) when (ex.Number is 3701 or 3728 or 4902 or 15151) { }
                }
                // The foreign keys on State and JobParameter are dropped before any table, so
                // dropping Job is not refused while they still reference it.
                Drop("ALTER TABLE [" + schemaname + "].[State] DROP CONSTRAINT [FK_HangFire_State_Job];");
                Drop("ALTER TABLE [" + schemaname + "].[JobParameter] DROP CONSTRAINT [FK_HangFire_JobParameter_Job];");
                Drop("DROP TABLE [" + schemaname + "].[Schema];");
                Drop("DROP TABLE [" + schemaname + "].[Job];");
                Drop("DROP TABLE [" + schemaname + "].[State];");
                Drop("DROP TABLE [" + schemaname + "].[JobParameter];");
                Drop("DROP TABLE [" + schemaname + "].[JobQueue];");
                Drop("DROP TABLE [" + schemaname + "].[Server];");
                Drop("DROP TABLE [" + schemaname + "].[List];");
                Drop("DROP TABLE [" + schemaname + "].[Set];");
                Drop("DROP TABLE [" + schemaname + "].[Counter];");
                Drop("DROP TABLE [" + schemaname + "].[Hash];");
                Drop("DROP TABLE [" + schemaname + "].[AggregatedCounter];");
                // The schema is dropped last because SQL Server only drops a schema that no longer
                // contains objects.
                Drop("DROP SCHEMA [" + schemaname + "];");
                conn.Close();
            }
            catch
            {
            }
        }
    }
}
