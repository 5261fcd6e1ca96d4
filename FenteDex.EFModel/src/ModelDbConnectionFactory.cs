using System;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Interfaces;

namespace FenteDex.EFModel
{
    /// <summary>
    /// Conexões do banco do tenant: a connection string tem o nome do tenant (AppConfig.Tenant.Id),
    /// gravada na configuração do App na inicialização.
    /// </summary>
    public class ModelDbConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// Sessão registrada no service locator do App.
        /// </summary>
        public static SessionInfo SessionInfo => DefaultServiceLocator.Current?.Get<ISessionInfo>() as SessionInfo;

        public static DbConnection CreateDbConnection(string cnnstrname)
        {
            var connectionString = ConfigurationManager.ConnectionStrings[cnnstrname]
                ?? throw new InvalidOperationException($"Connection string '{cnnstrname}' não encontrada!");

            return new SqlConnection(connectionString.ConnectionString);
        }

        /// <summary>
        /// Usada pelo EF para os contextos sem connection string própria (ModelDb).
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return CreateDbConnection(SessionInfo.CnnStrName);
        }
    }
}
