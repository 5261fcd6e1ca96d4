/*
 * Stores client machine registrations and their sync state. Clients without sis03_dtkstamp are
 * pending: their JSON payloads are read one at a time, and DtkStampId takes each off the pending
 * list. AddOrUpdate saves a client, then merges older registrations of the same host into it.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using System.Web.Http.OData.Query;

namespace FenteDex.Repository.Sistema
{
    public class ClientRepository : RepositoryBase<Client>
    {

        public string DtkGetPendingPayload(string id)
        {
            var cmdText = string.Concat(
                Client.GetSqlQuery(),
                " WHERE sc.sis03_id = '",
                id?.Replace("'", "''"),
                "' FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;"
            );
            // SQL Server can split long FOR JSON output across several rows, so the rows are
            // concatenated back into one string.
            var queryResult = Query<string>(cmdText);

            return ((queryResult != null) ? string.Join("", queryResult) : null);
        }

        public IEnumerable<string> DtkGetPendingPayloadIds()
        {
            var cmdText =
                "SELECT sc.sis03_id " +
                "FROM dbo.sis03_clients sc " +
                "WHERE sc.sis03_dtkstamp IS NULL";

            return Query<string>(cmdText);
        }

        public bool DtkStampId(string id)
        {
            var parameters = new DynamicParameters();
            parameters.Add("id", id);

            var cmdText = 
                "UPDATE dbo.sis03_clients SET " +
                $@"sis03_dtkstamp = '{DateTimeOffset.Now.ToUnixTimeSeconds()}' " +
                "WHERE sis03_id = @id";

            return ExecuteSqlCommand(cmdText, CommandType.Text, parameters) > 0;
        }

        public override object AddOrUpdate(Client entity)
        {
            // The split is on a backslash followed by n, two characters, not on a newline.
            var securityString = entity.SecurityString.Split("\\n");
            // The entity is saved first, and the query below excludes its Id so it is only
            // compared with other records.
            var key = base.AddOrUpdate(entity);

            var cmdText = 
                "SELECT " +
                    "sc.sis03_id Id, " +
                    "sc.sis03_hostname HostName, " +
                    "sc.sis03_privateip PrivateIP, " +
                    "sc.sis03_publicip PublicIP, " +
                    "sc.sis03_securitystring SecurityString, " +
                    "sc.sis03_tipo Tipo, " +
                    "cp.cad05_id PDVId " +
                "FROM sis03_clients sc " +
                "	LEFT JOIN cad05_pdvs cp ON cp.sis03_id = sc.sis03_id " +
                $@"WHERE sc.sis03_hostname = '{entity.HostName?.Replace("'", "''")}' " +
                $@"AND sc.sis03_tipo = '{entity.Tipo?.Replace("'", "''")}' " +
                $@"AND sc.sis03_id <> '{entity.Id?.Replace("'", "''")}'";

            var clients = Query<Client>(cmdText);
            foreach (var item in clients)
            {
                var securityStringCompare = item.SecurityString.Split("\\n");
                var query = securityString.Where(x => securityStringCompare.Contains(x));
                // Another client counts as the same machine when at least three of the new
                // security lines appear in its own; for example, lines A, B, C, D against stored
                // A, B, C, X give three matches.
                if (query.Count() >= 3)
                {
                    // The PDV link moves to the saved client before the old record is deleted, so
                    // the PDV keeps a client that still exists.
                    if (item.PDVId.HasValue)
                    {
                        var parameters = new DynamicParameters();
                        parameters.Add("id", entity.Id);

                        cmdText =
                            "UPDATE cad05_pdvs SET sis03_id = @id " +
                            $@"WHERE cad05_id = {item.PDVId}";

                        ExecuteSqlCommand(cmdText, CommandType.Text, parameters);
                    }

                    var deleteParameters = new DynamicParameters();
                    deleteParameters.Add("id", item.Id);

                    // Only old records of tipo D are removed, though the PDV link above moves for
                    // any tipo.
                    cmdText =
                        "DELETE FROM sis03_clients WHERE sis03_id = @id " +
                        "AND sis03_tipo = 'D'";

                    ExecuteSqlCommand(cmdText, CommandType.Text, deleteParameters);
                }
            }

            return key;
        }

        public ODataSource<ClienteApiList> ODataList(ODataQueryOptions<ClienteApiList> options)
        {
            var cmdText = 
                "SELECT " +
                    "sc.sis03_id AS Id, " +
                    "sc.sis03_hostname AS HostName, " +
                    "sc.sis03_privateip AS PrivateIP, " +
                    "sc.sis03_publicip AS PublicIP, " +
                    "sc.sis03_tipo AS Tipo " +
                "FROM dbo.sis03_clients sc ";

            return ToODataSource<ClienteApiList>(cmdText, options);
        }

        public bool ClearRegisterClients()
        {
            // The left join selects clients that no PDV references, and only those are deleted;
            // the result is true however many rows go.
            var cmdText =
                "DELETE c " +
                "FROM sis03_clients c " +
                "LEFT JOIN cad05_pdvs p ON c.sis03_id = p.sis03_id " +
                "WHERE p.sis03_id IS NULL;";

            ExecuteSqlCommand(cmdText);

            return true;
        }
    }
}
