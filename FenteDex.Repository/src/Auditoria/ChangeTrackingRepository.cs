/*
 * Serves audit change-tracking data: single-entry lookups and an OData list for display,
 * translation between database column names and model property names, and a scheduled job that
 * ships pending entries to a logging endpoint. The job reads every row of aud01_changetracking and
 * compresses both value snapshots to Base64. It posts each row through SendAsync and deletes the
 * local row only after the endpoint answers with a positive id.
 */
using Dapper;
using Hangfire.Server;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Auditoria;
using FenteDex.BaseModels.Auditoria.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Auditoria
{
    public class ChangeTrackingRepository : RepositoryBase<ControleAlteracao>
    {
        public ChangeTrackingRepository() : base(null)
        {
        }

        public enum Direction { FromDb, ToDb }

        public override dynamic Search(Guid? empresaid, params object[] keyValues)
        {
            // The first key is parsed as an int, so a missing or non-numeric key throws before the
            // query runs.
            int auditoriaId = int.Parse(keyValues[0].ToString());

            var q = from e in ModelContext.ChangesTracking
                    where e.Id == auditoriaId
                    select new
                    {
                        e.Id,
                        e.DataHora,
                        e.Tabela,
                        e.UsuarioId,
                        UsuarioNome = e.Usuario.Login,
                        e.ValorOriginal,
                        e.ValorNovo
                    };
            return q.FirstOrDefault();
        }

        public string ParseData(string tabela, string value, Direction direction = Direction.FromDb)
        {
            string result = value;

            // Each category 2 row whose parent mapping's object is the given table yields one
            // column-to-property pair.
            string query = @"SELECT sm.sis02_objeto Campo,sm.sis02_propriedade Propriedade FROM sis02_mapeamentos sm INNER JOIN sis02_mapeamentos sm2 ON sm2.sis02_id = sm.sis02_parentid WHERE  sm2.sis02_objeto = @tabela AND sm.sis02_categoria = 2";

            foreach (var obj in Query(query, new { tabela }))
            {
                var campo = (direction == Direction.FromDb) ? obj.Campo : obj.Propriedade;
                var por = (direction == Direction.FromDb) ? obj.Propriedade : obj.Campo;
                // Plain substring replacement, applied pair by pair in query order; for example a
                // pair (col_a, PropA) turns "col_a=1" into "PropA=1" with FromDb, and ToDb turns
                // it back.
                result = result.Replace(campo, por);
            }

            return result;
        }

        [Library.Hangfire.JobManager("CHG_TRK")]
        public void StartChangeTracking(PerformContext context)
        {
            try
            {
                Logger.Info("Buscando alterações no sistema...");

                string sql = "SELECT ac.aud01_id Id,ac.aud01_datahora DataHora,ac.aud01_tabela Tabela,ac.seg02_id UsuarioId,ac.aud01_valornovo ValorNovo,ac.aud01_valororiginal ValorOriginal FROM aud01_changetracking ac;";

                var result = Query<ControleAlteracao>(sql);

                string url = "http://localhost:5067/api/log/changetracking/post";

                foreach (var itm in result)
                {
                    // The original id is kept because Id is zeroed before posting and the local
                    // delete still needs it.
                    var itmid = itm.Id;

                    itm.ValorNovo = itm.ValorNovo.CompressToBase64();
                    itm.ValorOriginal = itm.ValorOriginal.CompressToBase64();
                    itm.Id = 0;

                    // A non-positive first value, or an empty response array, leaves the row in
                    // place for a later run.
                    if (SendAsync<long>(HttpMethod.Post, url, itm) > 0)
                    {
                        ExecuteSqlCommand($"DELETE FROM aud01_changetracking WHERE aud01_id = {itmid}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a non-success HTTP status, ends the loop; rows not yet
                // sent stay in the table.
                Logger.Error(ex);
            }
            finally
            {
                // Each run takes at least one second, whether or not it failed.
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Blocks on the HTTP call and throws on a non-success status. It expects the body to be a
        /// JSON array of T and returns its first element, or default when the array is empty.
        /// </summary>
        public T SendAsync<T>(HttpMethod method, string url, object contentvalue)
        {
            using var handler = new HttpClientHandler();

            using var request = new HttpRequestMessage(method, url);
            using var client = new HttpClient(handler);

            request.Content = new StringContent(JsonConvert.SerializeObject(contentvalue), System.Text.Encoding.UTF8, "application/json");

            using var httpresp = client.SendAsync(request).Result;
            httpresp.EnsureSuccessStatusCode();

            var retlist = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<T>>(httpresp.Content.ReadAsStringAsync().Result);

            return retlist.FirstOrDefault();
        }

        public ODataSource<AuditoriaList> ODataList(ODataQueryOptions<AuditoriaList> options)
        {
            var query = "SELECT Id , DataHora , Tabela , UsuarioId , UsuarioNome , Situacao FROM View_List_Auditoria ORDER BY Id DESC ";

            return ToODataSource<AuditoriaList>(query, options);
        }
    }
}
