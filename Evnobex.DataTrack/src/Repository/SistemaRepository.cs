/*
 * Runs system-level database work for the DataTrack context. It reads the system information row,
 * applies pending schema updates and rewrites the stored mappings. It also builds the SQL Server
 * payload triggers for a tenant. For these triggers it fills an embedded SQL template once per
 * monitored table of each integration mapping, and runs each result on a separate connection
 * opened from the tenant's connection string. The system information row is cached per instance
 * through AppInfo, and callers can share one lazily created instance through Instance.
 */
using Z.EntityFramework.Extensions;
using Evnobex.DataTrack.Repository.Base;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Api.repository;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using FenteDex.Library.DataObjects.Config;
using FenteDex.EFLibrary.Extensions;
using Dapper;

namespace Evnobex.DataTrack.Repository
{
    public class SistemaRepository : RepositoryCommom
    {
       /// <summary>
       /// Lazy with default settings creates the shared repository once, even under concurrent
       /// first access.
       /// </summary>
       private static readonly Lazy<SistemaRepository> _instance = new Lazy<SistemaRepository>(() => new SistemaRepository());
        public static SistemaRepository Instance => _instance.Value;
        public SistemaRepository()
        {
            Logger = NLog.LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Splits "schema.table" into the schema, a cleaned table name and the prefix before the
        /// first underscore. For example "dbo.[sa1-clientes]" becomes "[sa1_clientes]", then
        /// "sa1_clientes", and returns ("dbo", "sa1_clientes", "sa1"). Input with no dot or more
        /// than one dot throws, and brackets on the schema part are kept.
        /// </summary>
        private (string schema, string tablename, string tablenamealias) GetTableNameParts(string tablename)
        {
            var parts = tablename.Split(".");
            if (parts.Length != 2)
            {
                throw new InvalidOperationException("Nome de tabela não segue o padrão {shecma}.{tabela}!");
            }
            var schema = parts[0];
            var triggername = parts[1].Replace("-", "_");

            triggername = triggername.Replace("[", "");
            triggername = triggername.Replace("]", "");
            parts = triggername.Split("_");

            return (schema, triggername, parts[0]);
        }

        private string GetTriggerName(string id, string tablename, string integracaotipo)
        {
            var tableparts = GetTableNameParts(tablename);

            return $"{tableparts.schema}._dtk_{integracaotipo.ToLower()}_map_{id.ToLower()}_tab_{tableparts.tablenamealias}_payload";
        }

        private void CleanDTKTriggers(string tipointegracao)
        {

            var sql = "SELECT 'DROP TRIGGER dbo.' + QUOTENAME (name) + N';' + CHAR (13) FROM sys.triggers WHERE name LIKE '%_dtk_' + @tipointegracao + '_%';";
            var query = Query<string>(sql, new { tipointegracao });

            foreach (var stdroptrigger in query)
            {
                try
                {
                    ExecuteSqlCommand(stdroptrigger, CommandType.Text);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns true whenever UpdateDb completes; a failure surfaces only as an exception from
        /// UpdateDb.
        /// </summary>
        public bool ApplyPendingUpdate(AppConfig appconfig)
        {
            ModelContext.UpdateDb(appconfig);
            return true;
        }

        public InformacaoDoSistema GetInfos()
        {
            // The column aliases match the InformacaoDoSistema property names so the row maps onto
            // them; an empty table yields null.
            var sql = $"SELECT si.sis00_id Id, si.sis00_mqurl MQUrl, si.sis00_versaodb VersaoDb, si.sis00_versaosistema VersaoSistema FROM {ModelContext.DefaultSchema}.sis00_informacoesdosistema si";
            return QueryFirstOrDefault<InformacaoDoSistema>(sql);
        }

        public bool HasPendingUpdate(string appid)
        {
            return ModelContext.HasPendingUpdate(appid);
        }

        public List<MapeamentoIntegracao> GetMapsIntegrationPayLoad(string tipo)
        {
            // ToList runs before the using block disposes the repository, so the returned list
            // does not depend on it.
            using (var repo = new MapeamentoRepository())
            {
                var result = repo.GetAllByIntegracao(tipo);

                return result.ToList();
            }
        }

        /// <summary>
        /// The tenant must have a connection string. Existing triggers are deleted before the new
        /// ones are created. Mappings with an empty TabelasMonitorados are skipped.
        /// </summary>
        public void CreatePayLoadTriggers(TenantConfig tenant)
        {
            if (string.IsNullOrEmpty(tenant.DbCnnString))
            {
                throw new InvalidOperationException("Tenant não possui string de conexão!");
            }
            var mapsIntegration = GetMapsIntegrationPayLoad(tenant.IntegracaoConfig.Tipo);
            // The {db_name} placeholder in the tenant string is filled with the tenant's DbName
            // before the connection is opened.
            var connectionString = tenant.DbCnnString.Replace("{db_name}", tenant.DbName);
            ModelContext.DeleteTriggers(tenant);

            Logger.Info("Iniciando a criação das triggers de payload");

            using (var conn = new SqlConnection(connectionString))
            {
                Logger.Info("Dados de conexão adquiridos: " + conn.Database);
                conn.Open();
                var fileResource = $"Evnobex.DataTrack.EFModel.Scripts.Triggers.PayloadTrack.sql";
                var template = ModelContext.GetResourceContentString(fileResource);

                foreach (var map in mapsIntegration)
                {
                    if (!string.IsNullOrEmpty(map.TabelasMonitorados))
                    {
                        Logger.Info("Aplicando mapeamento -  Id:" + map.Id);
                        // The placeholders shared by every table of a mapping are filled once
                        // here. DATABASENAME comes from the model context connection, not from the
                        // tenant connection.
                        var trigger = template.Replace("{DATABASENAME}", ModelContext.DbConnection.Database);
                        trigger = trigger.Replace("{MAP_ID}", map.Id);
                        trigger = trigger.Replace("{MAP_ENT}", "'" + map.Id + "'");
                        trigger = trigger.Replace("{TRIGGER_FILTER}", map.TriggerFiltro);
                        trigger = trigger.Replace("{TIPO_INTEGRACAO}", tenant.IntegracaoConfig.Tipo);

                        // Tables are separated by semicolons. An empty entry, such as one left by
                        // a trailing semicolon, has no dot and makes GetTableNameParts throw.
                        var tables = map.TabelasMonitorados.Split(";");

                        Logger.Info("Adquirindo tabelas do mapeamento: " + map.TabelasMonitorados);

                        foreach (var tablemonitor in tables)
                        {
                            Logger.Info("Criando trigger de payload na tabela : " + tablemonitor);

                            var trgtable = trigger.Replace("{TABLE_NAME}", tablemonitor);
                            var tableparts = GetTableNameParts(tablemonitor);
                            // For type "Rest", map "M01" and table "dbo.sa1_clientes", this gives
                            // "dbo._dtk_rest_map_m01_tab_sa1_payload".
                            var triggername = $"{tableparts.schema}._dtk_{tenant.IntegracaoConfig.Tipo.ToLower()}_map_{map.Id.ToLower()}_tab_{tableparts.tablenamealias}_payload";
                            trgtable = trgtable.Replace("{TABLE_CODE}", triggername);

                            // COL_LENGTH looks up the "{prefix}_dashstamp" column, for example
                            // sa1_dashstamp, on the monitored table.
                            var sqlcheckforcolunm = "SELECT COL_LENGTH(@tablename, @columnname)";
                            var hasdashstampcol = conn.ExecuteScalar(sqlcheckforcolunm, new { tablename = tablemonitor, columnname = $"{tableparts.tablenamealias}_dashstamp" });
                            // When the check returns a value, the trigger gets a guard that
                            // returns early on updates touching the dashstamp column. Otherwise
                            // the placeholder is removed.
                            if (hasdashstampcol != null)
                            {
                                trgtable = trgtable.Replace("{DASH_STAMP_VERIFY}", $"IF(UPDATE({tableparts.tablenamealias}_dashstamp)) RETURN;");

                            }
                            else
                            {
                                trgtable = trgtable.Replace("{DASH_STAMP_VERIFY}", "");
                            }

                            conn.ExecuteNonQuery(trgtable);
                        }
                        Logger.Info("Mapeamento " + map.Id + " finalizado");
                    }
                }
                Logger.Info("Processo de criação de triggers de payload finalizado!");
                conn.Close();
            }
        }

        /// <summary>
        /// Replaces every stored mapping. The table is emptied and its identity reseeded to 0, so
        /// on a table that already held rows the next generated key starts at 1. IncludeGraph makes
        /// the bulk insert write the entities related to each mapping as well.
        /// </summary>
        public void GravaMapeamentos(List<Mapeamento> mapeamentos)
        {
            ExecuteSqlCommand($"DELETE FROM {ModelContext.DefaultSchema}.sis01_mapeamentos", CommandType.Text);
            ExecuteSqlCommand($"DBCC CHECKIDENT([{ModelContext.DefaultSchema}.sis01_mapeamentos], RESEED, 0)", CommandType.Text);

            ModelContext.BulkInsert(mapeamentos, a => a.IncludeGraph = true);           
        }

        public void SeedingMaps()
        {
            ModelContext.SeedingMaps();

        }
        /// <summary>
        /// Filled on first read of AppInfo. A null result from GetInfos is not cached, so the next
        /// read queries again.
        /// </summary>
        private InformacaoDoSistema? _appinfo;
        public InformacaoDoSistema AppInfo { 
            get{
                if (_appinfo == null)
                {
                    this._appinfo = GetInfos();
                }
                return _appinfo;
            }
        }
    }
}
