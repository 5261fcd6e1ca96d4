using Hangfire;
using Microsoft.Extensions.Hosting;
using Evnobex.DataTrack.Repository;
using Evnobex.DataTrack.Repository.Services;
using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.IO;
using System.Data.SqlClient;
using FenteDex.Library.Interfaces;

namespace Evnobex.DataTrack.Api;

/// <summary>
/// Serviço de start de jobs no Hangfire
/// </summary>
public class StartJobService : IHostedService
{
    private Task _executingTask;
    private readonly CancellationTokenSource _stoppingCts = new();
    protected IServiceProvider _serviceprovider;
    private readonly ISessionInfo _sessionInfo;

    public StartJobService(IServiceProvider serviceprovider)
    {
        _serviceprovider = serviceprovider;
        _sessionInfo = _serviceprovider.GetService<ISessionInfo>();
    }

    /// <summary>
    /// Iniciar serviço
    /// </summary>
    /// <param name="cancellationToken">Token de cancelamento</param>
    public virtual Task StartAsync(CancellationToken cancellationToken)
    {
        // Startup work runs on a background task so the host is not held up by it. The pending
        // update is applied before maps and triggers are created, and the pending sends are queued
        // only after the triggers exist.
        _executingTask = Task.Run(() =>
        {
            using (var rep = new SistemaRepository())
            {
                if (rep.HasPendingUpdate(_sessionInfo.AppConfig.AppId))
                {
                    rep.ApplyPendingUpdate(_sessionInfo.AppConfig);
                }

                rep.SeedingMaps();
                rep.CreatePayLoadTriggers(_sessionInfo.AppConfig.Tenant);
                // The argument is passed as null when queued. Hangfire stores the call and runs it
                // later on a PublisherServices instance it creates.
                BackgroundJob.Enqueue<PublisherServices>(x => x.SendPendingPayload(null));
                BackgroundJob.Enqueue<PublisherServices>(x => x.SendPendingPayloadDashboard(null));
            }
        }, cancellationToken);

        // The work task has almost never finished by this point. Usually the host gets a completed
        // task and carries on at once.
        return _executingTask.IsCompleted ? _executingTask : Task.CompletedTask;
    }

    /// <summary>
    /// Parar serviço
    /// </summary>
    /// <param name="cancellationToken">Token de cancelamento</param>
    public virtual async Task StopAsync(CancellationToken cancellationToken)
    {
        if (_executingTask == null)
        {
            return;
        }
        try
        {
            _stoppingCts.Cancel();
        }
        finally
        {
            // Waits until the startup task ends or the host's stop token fires. The infinite delay
            // only completes through that token.
            await Task.WhenAny(_executingTask, Task.Delay(Timeout.Infinite, cancellationToken));
        }
    }

    /// <summary>
    /// LimparObjetos do Hangfire
    /// </summary>
    /// <param name="dbcnn">String de conexão do banco</param>
    /// <param name="schemaname">Schema do Hangfire</param>
    public static void HangfireCleanUp(string dbcnn, string schemaname)
    {
        // Doubling ']' keeps the name inside its brackets: "a]b" becomes [a]]b].
        schemaname = schemaname?.Replace("]", "]]");
        try
        {
            using var cnn = new SqlConnection(dbcnn);
            cnn.Open();
            // A table, constraint or schema already gone (a first start, or a cleanup cut short
            // before) is skipped alone, so the statements after it still run.
            void Drop(string sql)
            {
                try { cnn.ExecuteNonQuery(sql); }
                catch (SqlException ex) when (ex.Number is 3701 or 3728 or 4902 or 15151) { }
            }
            // The foreign keys to Job go first, so Job can be dropped while State and JobParameter
            // still exist. The schema goes last, after all its tables.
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
            Drop("DROP SCHEMA [" + schemaname + "];");
            cnn.Close();
        }
        catch { }
    }

    /// <summary>
    /// Writes to appsettings.json in the current working directory. Other keys are kept, a missing
    /// ConnectionStrings block is created, and the file is re-indented. Any failure comes out as
    /// InvalidOperationException with the original as inner exception.
    /// </summary>
    public static void UpdateDbCnnStr(string cnnstr)
    {
        string filePath = Path.Combine(Directory.GetCurrentDirectory(), "appsettings.json");

        try
        {
            // Lê o conteúdo completo como string
            string jsonFile = File.ReadAllText(filePath);

            // Converte para JObject preservando a ordem
            var jO = Newtonsoft.Json.Linq.JObject.Parse(jsonFile);

            // Garantir que o bloco ConnectionStrings exista
            if (jO["ConnectionStrings"] == null)
                jO["ConnectionStrings"] = new Newtonsoft.Json.Linq.JObject();

            jO["ConnectionStrings"]["DefaultConnection"] = cnnstr;

            // Formatação limpa e ordem preservada
            string updatedJson = jO.ToString(Newtonsoft.Json.Formatting.Indented);

            File.WriteAllText(filePath, updatedJson);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Erro ao atualizar appsettings.json: {ex.Message}", ex);
        }
    }
}
