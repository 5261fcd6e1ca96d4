using System.Data.Entity;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Web;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository
{
    /// <summary>
    /// Shared base for repositories that are not tied to one entity type.
    /// </summary>
    public abstract class RepositoryCommom : CommomRepository<ModelDb>
    {
        public RepositoryCommom(ModelDb modelcontext = null) : base(modelcontext) { }

        private InformacoesDoSistema GetInfos()
        {
            var query = InformacoesDoSistema.GetSqlQuery();
            return QueryFirstOrDefault<InformacoesDoSistema>(query);
        }
        public string DbName => ((System.Data.Entity.DbContext)ModelContext).Database.Connection.Database;
        public string DataSource => ((System.Data.Entity.DbContext)ModelContext).Database.Connection.DataSource;

        /// <summary>
        /// Loaded on first read and kept for the life of this repository, unlike the uncached
        /// property in RepositoryBase.
        /// </summary>
        private InformacoesDoSistema _systemInfo;
        public InformacoesDoSistema SystemInfo
        {
            get
            {
                // A query that returns no row leaves this null, so the query runs again on the
                // next read.
                if (_systemInfo == null)
                {
                    _systemInfo = GetInfos();
                }
                return _systemInfo;
            }
        }

        /// <summary>
        /// Falls back to a fixed address when the settings leave the URL empty, but throws if no
        /// settings row exists at all.
        /// </summary>
        public string TrusteeshipUrl => SystemInfo.TrusteeshipUrl ?? "https://tables.custodia.example";
    }
}
