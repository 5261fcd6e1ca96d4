/*
 * Runs a scheduled job that forwards lock-related log data to a logging service whose base URL
 * comes from the URL_LOGS system parameter. Each run first posts the current count of
 * sis02_actionsign rows. It then posts every optimistic-lock conflict row, with its event and
 * fault text compressed to Base64, and deletes each local row once its post returns. LockerBase
 * supplies the parameter lookup and creates the parameter with its default on first use.
 */
using Dapper;
using Hangfire.Server;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using FenteDex.BaseModels.Logs;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Library.Hangfire;
using FenteDex.Repository.Cadastros;

namespace FenteDex.Repository.Common
{
    public class HandleLock : LockerBase
    {
        public T SendAsync<T>(HttpMethod method, string url, dynamic contentvalue)
        {
            using var handler = new HttpClientHandler();
            using var request = new HttpRequestMessage(method, url);
            using var client = new HttpClient(handler);

            request.Content = new StringContent(JsonConvert.SerializeObject(contentvalue), System.Text.Encoding.UTF8, "application/json");

            using var httpresp = client.SendAsync(request).Result;
            httpresp.EnsureSuccessStatusCode();

            var retlist = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<T>>(httpresp.Content.ReadAsStringAsync().Result);

            // A null body yields default(T), so for int the caller sees 0.
            return (retlist != null) ? retlist.FirstOrDefault() : default;
        }

        [JobManager("HND_LCK")]
        public void StartProcess(PerformContext context)
        {
            try
            {
                // On the first run this inserts the default URL, so later runs read it from
                // sis08_parametrossistema.
                var url = GetParametro("URL_LOGS", "http://localhost:5067", "URL para receber o RabbitMQ");

                Logger.Info("Buscando logs de bloqueio...");

                string sql = "SELECT sis03_id Id,sis03_datahora DataHora,sis03_objeto Objeto,sis03_eventos Eventos,sis03_faults Faults,sis03_matchkey MatchKey FROM sis03_conflitooptlock;";

                var result = Query<ConflitoOptLockModel>(sql);

                string sqlas = "SELECT count(*) from sis02_actionsign";
                string urlas = $"{url}/api/log/actionsign/post";

                var itmas = new ActionSignModel();
                itmas.Assinaturas = Query<int>(sqlas).FirstOrDefault();
                // The returned value is ignored; only an exception from this post stops the run
                // before any conflict is sent.
                SendAsync<int>(HttpMethod.Post, urlas, itmas);

                foreach (var itm in result)
                {
                    itm.Eventos = itm.Eventos.CompressToBase64();
                    itm.Faults = itm.Faults.CompressToBase64();

                    var resultsent = SendAsync<int>(HttpMethod.Post, $"{url}/api/log/optlock/post", itm);

                    Logger.Debug("Consumindo resultado do post --> " + resultsent);

                    // Any value from 0 up counts as accepted; since an empty or null response
                    // gives 0, the row is deleted in that case too.
                    if(resultsent > -1)
                    {
                        Logger.Info($"Removendo ID: {itm.Id}");
                        ExecuteSqlCommand("DELETE FROM sis03_conflitooptlock WHERE sis03_id = " + itm.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // One failing post ends the loop, leaving the remaining conflict rows for the next
                // run.
                Logger.Error(ex);
            }
            finally
            {
                // Each run pauses two seconds before returning, whether or not it failed.
                System.Threading.Thread.Sleep(2000);
            }

        }
    }

    public class LockerBase : RepositoryBase<EmpresaModel>
    {
        public string GetParametro(string key, string defValue, string description)
        {
            var sql = "SELECT sis08_value FROM sis08_parametrossistema WHERE sis08_key = @key";

            var queryVal = Query<string>(sql, new { key });

            // With several rows for one key, the first one returned is used.
            var val = queryVal.Any() ? queryVal.First() : defValue;

            if(!queryVal.Any())
            {
                // Não existe, inclui com valor default
                var query = @"INSERT INTO sis08_parametrossistema(sis08_key,sis08_value,sis08_description) VALUES (@key, @value, @descr) ";
                var param = new DynamicParameters();

                param.Add("key", key);
                param.Add("value", defValue);
                param.Add("descr", description);

                ExecuteSqlCommand(query, CommandType.Text, param);
            }

            return val;
        }
    }
}
