using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Dapper;
using NLog;
using FenteDex.EFLibrary.Extensions;
using FenteDex.Library.Converters;
using FenteDex.Library.DataObjects;
using FenteDex.Library.DataObjects.Config;
#if NETFRAMEWORK
using System.Data.Entity;
using System.Data.Entity.Migrations;
#else
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
#endif

namespace FenteDex.EFLibrary.BaseObjects
{
    /// <summary>
    /// Contexto base dos modelos (EF6 no .NET Framework, EF Core no .NET). As consultas Dapper usam a
    /// conexão e a transação corrente do próprio contexto.
    /// </summary>
    public abstract class ModelDbBase : DbContext
    {
        private Logger _logger;

#if NETFRAMEWORK
        protected ModelDbBase() : base()
        {
        }

        public DbConnection DbConnection => Database.Connection;

        public DbTransaction CurrentTransaction => Database.CurrentTransaction?.UnderlyingTransaction;

        public object Find(Type entitytype, params object[] keyvalues) => Set(entitytype).Find(keyvalues);

        public object Add(object entity) => Set(entity.GetType()).Add(entity);

        /// <summary>
        /// Aplica as migrações pendentes da configuração e segue a atualização.
        /// </summary>
        public void UpdateDb(DbMigrationsConfiguration configuration, AppConfig config)
        {
            UpdateDb(config, () => new DbMigrator(configuration).Update());
        }
#else
        protected ModelDbBase(IServiceProvider serviceprovider)
            : base(new DbContextOptionsBuilder().UseApplicationServiceProvider(serviceprovider).Options)
        {
        }

        public DbConnection DbConnection => Database.GetDbConnection();

        public DbTransaction CurrentTransaction => Database.CurrentTransaction?.GetDbTransaction();

        /// <summary>
        /// Aplica as migrações pendentes e segue a atualização.
        /// </summary>
        public void UpdateDb(AppConfig config)
        {
            UpdateDb(config, () => Database.Migrate());
        }
#endif

        public Logger Logger => _logger ?? (_logger = LogManager.GetLogger(GetType().FullName));

        /// <summary>
        /// Versão do banco gravada em sis00_versaodb.
        /// </summary>
        public virtual string DbVersion => GetType().Assembly.GetName().Version.ToString();

        public virtual string DefaultSchema => "dbo";

        #region [ GESTÃO DATABASE ]

        /// <summary>
        /// Lê o script de consulta embutido no assembly do contexto: "Vendas" é
        /// "&lt;assembly&gt;.Scripts.Selects.SqlServer.Vendas.sql".
        /// </summary>
        public virtual string GetSelect(string select)
        {
            return GetResourceContentString($"{GetType().Assembly.GetName().Name}.Scripts.Selects.SqlServer.{select}.sql");
        }

        /// <summary>
        /// Chamada de uma função escalar do banco, ex.: SELECT dbo.FN_ValorVendaProduto(@EmpresaId, @ProdutoId).
        /// </summary>
        public virtual string GetFunctionCall(string function, string parameters)
        {
            return $"SELECT {DefaultSchema}.{function}({parameters})";
        }

        public virtual string GetProvider() => "SqlClient";

        /// <summary>
        /// Texto de um recurso embutido, procurado no assembly do contexto ou no informado.
        /// </summary>
        public string GetResourceContentString(string resourcename, Assembly assembly = null)
        {
            assembly = assembly ?? GetType().Assembly;
            using (var stream = assembly.GetManifestResourceStream(resourcename))
            {
                if (stream == null)
                    throw new InvalidOperationException($"Recurso '{resourcename}' não encontrado em {assembly.GetName().Name}!");

                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Verifica se a versão do banco gravada para o App difere da versão do modelo (no EF Core, também
        /// se há migrações a aplicar). Um banco (ou tabela) que ainda não existe também tem atualização pendente.
        /// </summary>
        public bool HasPendingUpdate(string appid)
        {
            try
            {
#if !NETFRAMEWORK
                if (Database.GetPendingMigrations().Any())
                    return true;
#endif
                return GetDbVersion(appid) != DbVersion;
            }
            catch (DbException)
            {
                return true;
            }
        }

        private string GetDbVersion(string appid)
        {
            return QueryFirstOrDefault<string>($"SELECT sis00_versaodb FROM {DefaultSchema}.sis00_informacoesdosistema WHERE sis00_id = @appid", new { appid });
        }

        private void UpdateDb(AppConfig config, Action migrate)
        {
            string versaoanterior = null;
            try
            {
                versaoanterior = GetDbVersion(config.AppId);
            }
            catch (DbException)
            {
            }

            PreUpdate(versaoanterior);
            migrate();
            CreateDbScripts();
            SeedingData();
            PosUpdate(versaoanterior);
            UpdateSystemInfo(config);
        }

        protected virtual void PreUpdate(string dbversion)
        {
        }

        protected virtual void PosUpdate(string dbversion)
        {
        }

        /// <summary>
        /// Executa os scripts embutidos em Scripts/Functions, Scripts/Views e Scripts/Procedures (nessa
        /// ordem e, em cada pasta, por nome). Cada script é dividido nos separadores GO.
        /// </summary>
        protected virtual void CreateDbScripts(Assembly assembly = null)
        {
            assembly = assembly ?? GetType().Assembly;
            var prefix = assembly.GetName().Name + ".Scripts.";
            foreach (var folder in new[] { "Functions.", "Views.", "Procedures." })
                foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.StartsWith(prefix + folder) && r.EndsWith(".sql")).OrderBy(r => r))
                    foreach (var batch in Regex.Split(GetResourceContentString(resource, assembly), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        if (!string.IsNullOrWhiteSpace(batch))
                            ExecuteSqlCommand(batch, CommandType.Text);
        }

        protected virtual void SeedingData()
        {
        }

        /// <summary>
        /// Carrega os registros de um JSON embutido no assembly de T: inclui os que não existem e, a
        /// menos que somentenovos, atualiza os que já existem.
        /// </summary>
        protected void SeedData<T>(string resourcename, bool somentenovos = false) where T : class
        {
            var registros = GetResourceContentString(resourcename, typeof(T).Assembly).Deserializejson<List<T>>();
            if (registros == null)
                throw new InvalidOperationException($"Conteúdo inválido em '{resourcename}'!");

            var keys = GetPKNames(typeof(T));
            foreach (var registro in registros)
            {
                var existente = Set<T>().Find(keys.Select(k => registro.GetPropertyValue(k)).ToArray());
                if (existente == null)
                    Set<T>().Add(registro);
                else if (!somentenovos)
                    Entry(existente).CurrentValues.SetValues(registro);
            }
#if NETFRAMEWORK
            SaveChanges();
#else
            // Os registros trazem a chave: numa tabela IDENTITY ela só é gravada com IDENTITY_INSERT.
            var entitytype = Model.FindEntityType(typeof(T));
            var tabela = $"[{entitytype.GetSchema() ?? DefaultSchema}].[{entitytype.GetTableName()}]";
            Database.OpenConnection();
            try
            {
                using (var transaction = Database.BeginTransaction())
                {
                    var identity = QueryFirstOrDefault<int?>("SELECT OBJECTPROPERTY(OBJECT_ID(@tabela), 'TableHasIdentity')", new { tabela }) == 1;
                    if (identity)
                        ExecuteSqlCommand($"SET IDENTITY_INSERT {tabela} ON", CommandType.Text);
                    SaveChanges();
                    if (identity)
                        ExecuteSqlCommand($"SET IDENTITY_INSERT {tabela} OFF", CommandType.Text);
                    transaction.Commit();
                }
            }
            finally
            {
                Database.CloseConnection();
            }
#endif
        }

        /// <summary>
        /// Grava em sis00_informacoesdosistema a versão do banco, a do sistema e a URL do MQ do App.
        /// </summary>
        protected virtual void UpdateSystemInfo(AppConfig config)
        {
            var parameters = new DynamicParameters(new { appId = config.AppId, urlMq = config.Tenant?.UrlMq, dbVersion = DbVersion, version = config.Version });
            var query = QueryFirstOrDefault<int>($"SELECT COUNT(sis00_id) FROM {DefaultSchema}.sis00_informacoesdosistema WHERE sis00_id = @appId", parameters) == 0
                ? $"INSERT INTO {DefaultSchema}.sis00_informacoesdosistema(sis00_id, sis00_mqurl, sis00_versaodb, sis00_versaosistema) VALUES (@appId, @urlMq, @dbVersion, @version)"
                : $"UPDATE {DefaultSchema}.sis00_informacoesdosistema SET sis00_mqurl = @urlMq, sis00_versaodb = @dbVersion, sis00_versaosistema = @version WHERE sis00_id = @appId";
            ExecuteSqlCommand(query, CommandType.Text, parameters);
        }

        /// <summary>
        /// Cria um job do Hangfire do ERP. Cada modelo que grava jobs sobrescreve este método.
        /// </summary>
        public virtual void Hangfire_CreateJob(JobData data)
        {
            throw new NotSupportedException($"O modelo {GetType().Name} não cria jobs do Hangfire!");
        }

        public virtual void SetSessionContext(string key, object value)
        {
        }

        #endregion

        #region [ METADADOS ]

        public string[] GetPKNames(Type entity) => DbContextExtensions.GetPKNames(this, entity);

        public string[] GetEntityMembers(Type entity) => DbContextExtensions.GetEntityMembers(this, entity);

        #endregion

        #region [ DAPPER ]

        public IEnumerable<T> Query<T>(string sql, object param = null)
        {
            return DbConnection.Query<T>(sql, param, CurrentTransaction);
        }

        public IEnumerable<dynamic> Query(string sql, object param = null)
        {
            return DbConnection.Query(sql, param, CurrentTransaction);
        }

        public T QueryFirstOrDefault<T>(string sql, object param = null)
        {
            return DbConnection.QueryFirstOrDefault<T>(sql, param, CurrentTransaction);
        }

        public int ExecuteSqlCommand(string sql, CommandType commandtype, object param = null)
        {
            return DbConnection.Execute(sql, param, CurrentTransaction, commandType: commandtype);
        }

        /// <summary>
        /// Executa o comando com parâmetros ADO.NET (ex.: SqlParameter), lidos pelo nome.
        /// </summary>
        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            var param = new DynamicParameters();
            foreach (var parameter in parameters.OfType<DbParameter>())
                param.Add(parameter.ParameterName, parameter.Value);
            return ExecuteSqlCommand(sql, CommandType.Text, param);
        }

        /// <summary>
        /// Grava os registros informados (usado após limpar a tabela).
        /// </summary>
        public void BulkData<T>(IEnumerable<T> data) where T : class
        {
            Set<T>().AddRange(data);
            SaveChanges();
        }

        #endregion
    }
}
