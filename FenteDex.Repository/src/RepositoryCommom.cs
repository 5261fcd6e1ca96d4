/*
 * Abstract base for repositories that are not bound to one table. It exposes the connection's
 * database name and data source, lazily loaded system information, and a custody URL with a fixed
 * fallback. The maintainer members exist for callers such as Sistema.CommomController. Each of
 * them throws NotSupportedException, because there is no table to list, read, write or delete.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;
using FenteDex.BaseModels.CommomModels;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository
{
    public abstract class RepositoryCommom : CommomRepository<ModelDb>
    {
        public RepositoryCommom(ModelDb modelcontext = null) : base(modelcontext) { }

        private InformacoesDoSistema GetInfos()
        {
            var query = InformacoesDoSistema.GetSqlQuery();
            return QueryFirstOrDefault<InformacoesDoSistema>(query);
        }
        /// <summary>
        /// ModelContext is cast to the EF DbContext to reach the underlying connection; the same
        /// cast is used for DataSource.
        /// </summary>
        public string DbName => ((System.Data.Entity.DbContext)ModelContext).Database.Connection.Database;
        public string DataSource => ((System.Data.Entity.DbContext)ModelContext).Database.Connection.DataSource;

        /// <summary>
        /// Stays null until SystemInfo is first read. If the query returns null, the query runs
        /// again on the next access.
        /// </summary>
        private InformacoesDoSistema _systemInfo;
        public InformacoesDoSistema SystemInfo
        {
            get
            {
                if (_systemInfo == null)
                {
                    _systemInfo = GetInfos();
                }
                return _systemInfo;
            }
        }

        /// <summary>
        /// When the system record has no URL, the fixed custody address is used.
        /// </summary>
        public string TrusteeshipUrl => SystemInfo.TrusteeshipUrl ?? "https://tables.custodia.example";

        #region [ MANTENEDORES ]

        // Os mantenedores (Sistema.CommomController) listam, leem, gravam e excluem os registros da
        // tabela do repositório; um RepositoryCommom não está ligado a uma tabela.
        private NotSupportedException SemTabela() => new NotSupportedException($"O repositório {GetType().Name} não possui tabela para os mantenedores.");

        /// <summary>
        /// These members are not async, so the exception is thrown at call time rather than
        /// returned as a faulted Task.
        /// </summary>
        public Task<List<dynamic>> GetAll(object empresaId = null, bool ignoraGrupo = false) => throw SemTabela();

        public Task<PageFilter> GetAllPage(PageFilter filter) => throw SemTabela();

        public Task<dynamic> Get(params object[] keys) => throw SemTabela();

        public Task<List<dynamic>> GetByList(List<dynamic> keys) => throw SemTabela();

        public Task Update(object entity, object user = null) => throw SemTabela();

        public Task Remove(params object[] keys) => throw SemTabela();

        #endregion
    }
}
