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
            // Any failure, including a missing table or constraint, is swallowed, so the
            // statements after the failing one are skipped with no error reported.
            try
            {
                // Doubling "]" keeps the name inside the bracket quoting used by every statement
                // below; a null name becomes the empty string.
                schemaname = (schemaname ?? string.Empty).Replace("]", "]]");
                using SqlConnection conn = new SqlConnection(dbcnn);
                conn.Open();
                // The foreign keys on State and JobParameter are dropped before any table, so
                // dropping Job is not refused while they still reference it.
                conn.ExecuteNonQuery("ALTER TABLE [" + schemaname + "].[State] DROP CONSTRAINT [FK_HangFire_State_Job];");
                conn.ExecuteNonQuery("ALTER TABLE [" + schemaname + "].[JobParameter] DROP CONSTRAINT [FK_HangFire_JobParameter_Job];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Schema];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Job];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[State];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[JobParameter];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[JobQueue];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Server];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[List];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Set];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Counter];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[Hash];");
                conn.ExecuteNonQuery("DROP TABLE [" + schemaname + "].[AggregatedCounter];");
                // The schema is dropped last because SQL Server only drops a schema that no longer
                // contains objects.
                conn.ExecuteNonQuery("DROP SCHEMA [" + schemaname + "];");
                conn.Close();
            }
            catch
            {
            }
        }
    }
}
