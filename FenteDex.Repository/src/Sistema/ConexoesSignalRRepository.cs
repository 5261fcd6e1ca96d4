/*
 * Keeps the table mq.sis01_conexoes, which maps a client id and client type to a SignalR
 * connection id. Lookups work both ways: from a client to its connection and from a connection
 * back to its client. AddOrUpdate replaces any earlier row for the same client and type, and
 * CleanConnections clears the whole table. Every method catches exceptions, logs them through
 * Logger and returns false or null instead of throwing, so callers have to check the result.
 */
using Dapper;
using System;
using System.Data;
using System.Web.Http.OData.Query;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using System.Dynamic;

namespace FenteDex.Repository.Sistema
{
    public class ConexoesSignalRRepository : RepositoryBase<ConexaoSignalR>
    {
        public ConexoesSignalRRepository() : base(null) { }

        /// <summary>
        /// Deletes every row for every client. A failure is only logged, so the old rows stay in
        /// place without any signal to the caller.
        /// </summary>
        public void CleanConnections()
        {
            try
            {
                ExecuteSqlCommand("DELETE FROM mq.sis01_conexoes", CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.Error($"ConexaoRepository[CleanConnections()]", ex);
            }
        }
        public bool AddOrUpdate(string clienteid, string connectionid, string tipo)
        {
            try
            {
                var conn = new ConexaoSignalR()
                {
                    ClienteId = clienteid,
                    ClienteTipo = tipo,
                    DataAdd = DateTime.Now,
                    Id = connectionid,
                };

                // Deleting the existing row for this client and type first means a reconnect swaps
                // in the new connection id instead of adding a second row for the same client.
                ExecuteSqlCommand("DELETE FROM mq.sis01_conexoes WHERE sis01_clienteid = @clienteid AND sis01_clientetipo = @tipo", CommandType.Text, new DynamicParameters(new { clienteid, tipo }));
                // This passes the entity, so it calls the base class AddOrUpdate overload, not
                // this method again.
                AddOrUpdate(conn);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"ConexaoRepository[AddOrUpdate({clienteid},{connectionid},{tipo})]", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns null both when no row has this connection id and when the query fails, so a
        /// caller cannot tell the two cases apart.
        /// </summary>
        public string GetClientId(string connectionid)
        {
            try
            {
                return QueryFirstOrDefault<string>("SELECT sis01_clienteid FROM mq.sis01_conexoes WHERE sis01_id = @connectionid", new { connectionid });
            }
            catch (Exception ex)
            {
                Logger.Error($"ConexaoRepository[GetClientId({connectionid})]", ex);
            }

            return null;
        }

        public string GetConnectionId(string clienteid, string tipo)
        {
            try
            {
                return QueryFirstOrDefault<string>("SELECT sis01_id FROM mq.sis01_conexoes WHERE sis01_clienteid = @clienteid AND sis01_clientetipo = @tipo", new { clienteid, tipo });
            }
            catch (Exception ex)
            {
                Logger.Error($"ConexaoRepository[GetConnectionId({clienteid})]", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns true even if no row had this connection id, because the number of affected rows
        /// is not checked.
        /// </summary>
        public bool Remove(string connectionid)
        {
            try
            {
                ExecuteSqlCommand("DELETE FROM mq.sis01_conexoes WHERE sis01_id = @connectionid", CommandType.Text, new DynamicParameters(new { connectionid }));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"ConexaoRepository[Remove({connectionid})]", ex);
            }

            return false;
        }
    }
}
