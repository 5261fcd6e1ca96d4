/*
 * Handles database maintenance through one shared instance that is created lazily. It writes a
 * full backup of the database to a file in the current working directory, and it applies pending
 * schema updates for an application id.
 */
using Dapper;
using NLog;
using System;
using System.Data;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using Evnobex.FuelMonitor.Repository.Base;

namespace Evnobex.FuelMonitor.Repository;

public class SistemaRepository : RepositoryCommom
{
    /// <summary>
    /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first reads of Instance create
    /// only one repository.
    /// </summary>
    private static readonly Lazy<SistemaRepository> _instance =
    new(() => new SistemaRepository());
    public SistemaRepository()
    {
        Logger = LogManager.GetLogger(GetType().FullName);
    }

    public static SistemaRepository Instance => _instance.Value;

    public void DoBackup()
    {
        //LOCAL DO BACKUP
        Logger.Info(Environment.CurrentDirectory);

        //ARQUIVO DO BACKUP
        string _fileBackup = $"{Environment.CurrentDirectory}\\virtuedb-fmr.bak";
        // SQL Server writes the backup file itself, so the path must be reachable by the server
        // process. It matches this working directory only when both run on the same machine.
        string _sql = $"BACKUP DATABASE \"virtuedb-fmr\" TO DISK='{_fileBackup}'";

        ExecuteSqlCommand(_sql, CommandType.Text, null);
    }
    public void VerifyPendingChanges(string appid, string appversion, string mqurl)
    {
        // UpdateDb runs only when HasPendingUpdate reports changes for appid. It receives the
        // version and the queue URL as its configuration.
        if (ModelContext.HasPendingUpdate(appid))
            ModelContext.UpdateDb(new AppConfig()
            {
                AppId = appid,
                Version = appversion,
                Tenant = new TenantConfig() { UrlMq = mqurl }
            });
    }
}
