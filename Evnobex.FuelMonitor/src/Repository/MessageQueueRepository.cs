/*
 * Keeps connection records in mq.sis01_conexoes that link a client id to a connection id. Each
 * public method catches its own exceptions, logs them under a ConexaoRepository label and returns
 * false or null instead of throwing. Callers must therefore check the result.
 */
using Dapper;
using System.Data;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.EFLibrary.Infrastructure.Repository;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using FenteDex.Library.Helpers;
using NLog;
using Evnobex.FuelMonitor.Repository.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.BaseModels.Proxy;

namespace Evnobex.FuelMonitor.Repository {
    public class MessageQueueRepository : RepositoryBase<ConexaoMQ> {

        #region Ctor
        public MessageQueueRepository() : base() { Logger = LogManager.GetLogger(GetType().FullName); }
        #endregion

        #region Private
        #endregion

        #region Public
        /// <summary>
        /// The connection id is the record key, and DataAdd is the current local time. The record
        /// goes to the inherited AddOrUpdate overload that takes a ConexaoMQ. True means only that
        /// no exception was thrown.
        /// </summary>
        public bool AddOrUpdate(string clienteid, string connectionid, string tipo) {
            try {
                ConexaoMQ data = new ConexaoMQ() {
                    ClienteId = clienteid,
                    ClienteTipo = tipo,
                    DataAdd = DateTime.Now,
                    Id = connectionid
                };
                AddOrUpdate(data);
                return true;
            }
            catch (Exception ex) {
                Logger.Error(ex, $"ConexaoRepository[AddOrUpdate({clienteid},{connectionid},{tipo})]");
            }
            return false;
        }

        /// <summary>
        /// If several rows share the client id, the server's first row is used, since the query has
        /// no ordering. Null means either no row or a failure.
        /// </summary>
        public string GetConnectionId(string clienteid) {
            try {
                var sql = "SELECT sis01_id FROM mq.sis01_conexoes WITH(NOLOCK) WHERE sis01_clienteid = @clienteid";
                return QueryFirstOrDefault<string>(sql, new { clienteid });
            }
            catch (Exception ex) {
                Logger.Error(ex, $"ConexaoRepository[GetConnectionId({clienteid})]");
            }
            return null;
        }

        /// <summary>
        /// Returns true even when no row matched, because the affected row count is not checked.
        /// </summary>
        public bool Remove(string connectionid) {
            try {
                var sql = "DELETE FROM mq.sis01_conexoes WHERE sis01_id = @connectionid";
                var parameters = new DynamicParameters();
                parameters.Add("connectionid", connectionid);
                ExecuteSqlCommand(sql, CommandType.Text, parameters);
                return true;
            }
            catch (Exception ex) {
                Logger.Error(ex, $"ConexaoRepository[Remove({connectionid})]");
            }
            return false;
        }
        #endregion
    }
}
