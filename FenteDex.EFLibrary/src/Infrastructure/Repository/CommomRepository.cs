using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NLog;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Helpers.Tracker;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Interfaces;
#if NETFRAMEWORK
using System.Web.Http.OData.Query;
#endif

namespace FenteDex.EFLibrary.Infrastructure.Repository
{
    /// <summary>
    /// Base dos repositórios: o contexto, o acesso Dapper por ele, o rastreamento das gravações e os
    /// dados da sessão (App, usuário, token).
    /// </summary>
    public abstract class CommomRepository<TContext> : IRepository
        where TContext : ModelDbBase, new()
    {
        protected Logger _logger;
        private EntityTracker _tracker;
        private Guid? _userId;
        private bool _userIdLido;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="modelcontext">Se modelContext for <value>null</value> será criado o contexto da configuração</param>
        protected CommomRepository(TContext modelcontext = null)
        {
            ModelContext = modelcontext ?? new TContext();
        }

        protected TContext ModelContext { get; }

        public Logger Logger
        {
            get
            {
                if (_logger == null)
                    _logger = LogManager.GetLogger(GetType().FullName);
                return _logger;
            }
            set { _logger = value; }
        }

        #region [ SESSÃO ]

        private ISessionInfo SessionInfo => DefaultServiceLocator.Current?.Get<ISessionInfo>();

        public string AppId => SessionInfo?.AppConfig?.AppId;

        /// <summary>
        /// Usuário (Sistema), usado quando a operação não tem usuário.
        /// </summary>
        public Guid RootId => new Guid("966089e4-98ef-45c3-bed6-f959edf279fe");

        public string SessionId => SessionInfo?.SessionId;

        public string UserToken => SessionInfo?.Token;

        /// <summary>
        /// Usuário da sessão do token da requisição, a menos que informado.
        /// </summary>
        public Guid? UserId
        {
            get
            {
                if (!_userIdLido && _userId == null && !string.IsNullOrEmpty(UserToken))
                    _userId = QueryFirstOrDefault<Guid?>("SELECT TOP (1) seg02_id FROM seg03_sessoes WHERE seg03_token = @token", new { token = UserToken });
                _userIdLido = true;
                return _userId;
            }
            set { _userId = value; }
        }

        #endregion

        #region [ RASTREAMENTO ]

        /// <summary>
        /// Compara as entidades gravadas com o banco, lido por um segundo contexto.
        /// </summary>
        public EntityTracker Tracker => _tracker ?? (_tracker = new EntityTracker(ModelContext, new TContext()));

        /// <summary>
        /// Campos alterados pela última gravação (AddOrUpdate).
        /// </summary>
        public List<EntityChange> EntitiesChanged => Tracker.EntitiesChanged;

        /// <summary>
        /// Inclui a entidade, ou a atualiza quando já existe, com as entidades relacionadas; as
        /// relacionadas que saíram da entidade são excluídas. Retorna o valor da propriedade keyname,
        /// ou os valores da chave primária (um só valor quando a chave é simples).
        /// </summary>
        public object AddOrUpdate(object entity, string keyname = null)
        {
            var entitybase = (EntityBase)entity;

            Tracker.Clear();
            Tracker.TrackEntry(entitybase);
            Tracker.UpdateEntriesTrack(entitybase);
            Tracker.SaveChanges();

            if (keyname != null)
                return entity.GetPropertyValue(keyname);

            var keys = Tracker.GetPKValues(entitybase);
            return keys.Length == 1 ? keys[0] : keys;
        }

        /// <summary>
        /// Grava a lista em JSON: com includegraph, cada registro por AddOrUpdate (com as relacionadas);
        /// sem, só os campos do próprio registro. Retorna a quantidade de registros.
        /// </summary>
        public int JsonBulkMerge<T>(string json, bool includegraph = false) where T : EntityBase
        {
            var registros = json.Deserializejson<List<T>>() ?? new List<T>();

            foreach (var registro in registros)
            {
                if (includegraph)
                {
                    AddOrUpdate(registro);
                    continue;
                }

                var existente = ModelContext.Set<T>().Find(Tracker.GetPKValues(registro));
                if (existente == null)
                    ModelContext.Set<T>().Add(registro);
                else
                    ModelContext.Entry(existente).CurrentValues.SetValues(registro);
            }

            if (!includegraph)
                ModelContext.SaveChanges();

            return registros.Count;
        }

        #endregion

        #region [ DAPPER ]

        public IEnumerable<T> Query<T>(string sql, object param = null) => ModelContext.Query<T>(sql, param);

        public IEnumerable<dynamic> Query(string sql, object param = null) => ModelContext.Query(sql, param);

        public T QueryFirstOrDefault<T>(string sql, object param = null) => ModelContext.QueryFirstOrDefault<T>(sql, param);

        public int ExecuteSqlCommand(string sql, CommandType commandtype, object param = null) => ModelContext.ExecuteSqlCommand(sql, commandtype, param);

        public int ExecuteSqlCommand(string sql, params object[] parameters) => ModelContext.ExecuteSqlCommand(sql, parameters);

        /// <summary>
        /// Lê o resultado de uma consulta FOR JSON (que o SQL Server divide em várias linhas) como T.
        /// </summary>
        public T JsonQuery<T>(string sql, object param = null)
        {
            return string.Concat(Query<string>(sql, param)).Deserializejson<T>();
        }

#if NETFRAMEWORK
        /// <summary>
        /// Lista da consulta com o $filter e o $orderby das opções OData (ODataParseToSql), paginada pelo
        /// $top/$skip. Count é o total antes da paginação; sem $top (ou $top 0) vêm todos os registros.
        /// </summary>
        public ODataSource<TList> ToODataSource<TList>(string sql, ODataQueryOptions<TList> options, object param = null) where TList : ListBase
        {
            int.TryParse(options?.RawValues?.Top, out var top);
            int.TryParse(options?.RawValues?.Skip, out var skip);

            var result = Query<TList>(sql.ODataParseToSql(options), param).ToList();

            return new ODataSource<TList>
            {
                Count = result.Count,
                Items = top > 0 ? result.Skip(skip).Take(top).ToList() : result
            };
        }
#endif

        #endregion

        /// <summary>
        /// Libera o rastreador e o contexto, e os repositórios que os derivados liberam em Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            _tracker?.Dispose();
            _tracker = null;
            ModelContext.Dispose();
        }
    }
}
