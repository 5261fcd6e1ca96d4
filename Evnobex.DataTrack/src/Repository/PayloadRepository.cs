/*
 * Stores, reads and updates integration payload rows in dtk.log03_payload. Outbound payloads are
 * built by running a mapping query with FOR JSON PATH, joining the returned text, hashing it and
 * compressing it to Base64, and a payload is only inserted when no unfinished row with the same
 * destination, subscriber and hash exists. Pending payloads are read in order, marked finished,
 * retried after a stale error, or deleted once finished. SetStamp writes a Unix-seconds stamp onto
 * the source rows named in a payload and reports whether unstamped rows remain, and ClearStamp
 * resets them all. The async methods wrap synchronous database work in Task.Run.
 */
using Dapper;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.Library.Converters;
using FenteDex.Library.DataObjects;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using Evnobex.DataTrack.Api.repository;
using Evnobex.DataTrack.EFModel;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.EFModel.Data.Proxy;
using Evnobex.DataTrack.EFModel.Data.Relacionamentos;

namespace Evnobex.DataTrack.Repository
{
    public class PayloadRepository : Base.RepositoryBase<Payload>
    {
        public PayloadRepository()
        {
            // The logger is named after the runtime type, so a subclass logs under its own name.
            this.Logger = NLog.LogManager.GetLogger(this.GetType().FullName);
        }

        /// <summary>
        /// Each value is single-quoted with embedded quotes doubled, e.g. field X with values
        /// O'Neil and 7 gives X IN ('O''Neil','7').
        /// </summary>
        private string BuildWhereIn(string field, System.Collections.Generic.IEnumerable<string> values)
        {
            var inClause = string.Join(",", values.Select(v => $"'{v.Replace("'", "''")}'"));
            return $"{field} IN ({inClause})";
        }

        /// <summary>
        /// values is one composite key whose pipe-separated parts line up with fields by position.
        /// For fields [A,B] and "1|x" the result is (A = '1' AND B = 'x'). Extra parts are ignored,
        /// and fewer parts than fields makes parts[i] throw.
        /// </summary>
        private string BuildWhereNoPrefix(string[] fields, string values)
        {
            var parts = values.Split('|');

            var sb = new System.Text.StringBuilder();
            sb.Append("(");
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0)
                    sb.Append(" AND ");

                var value = parts[i].Replace("'", "''");
                sb.Append($"{fields[i]} = '{value}'");
            }
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// SQL Server can split a FOR JSON result across several rows, so the rows are joined with
        /// no separator to rebuild the JSON text. A null result gives an empty string.
        /// </summary>
        private string GetPayloadData(string script)
        {
            var data = Query<string>(script, null);
            if (data != null)
                return string.Join("", data);
            return string.Empty;
        }

        /// <summary>
        /// There is no WHERE clause, so every row in the stamp table has its stamp column set to
        /// NULL, and SetStamp's count will then see all of them as unstamped.
        /// </summary>
        public bool ClearStamp(MapeamentoIntegracao map)
        {
            var script = $@"UPDATE [{map.TabelasStamp}] SET {map.ScriptWhereInitial} = NULL ";
            this.ExecuteSqlCommand(script);
            return true;
        }

        public IEnumerable<Payload> GetPendings()
        {
            // Only unfinished payloads without a send error are returned, ordered by ordem and
            // then by creation time.
            var sqlQuery = $"{Payload.GetSqlQuery(0)}" +
                $"WHERE lp.log03_datafim IS NULL AND lp.log03_erroenvio = 0 ORDER BY lp.log03_ordem, lp.log03_datacriacao";

            return Query<Payload>(sqlQuery);
        }

        /// <summary>
        /// Returns false for a null map or payload. Otherwise it returns true while any row in the
        /// stamp table still has a null stamp.
        /// </summary>
        public bool SetStamp(MapeamentoIntegracao map, Payload payload)
        {
            if (map == null) return false;
            if (payload == null) return false;

            // The doubled braces leave a literal {WHERESET} placeholder, which each batch replaces
            // below. READPAST skips rows that other sessions have locked instead of waiting on
            // them.
            var sqlUpdateStamp = $"UPDATE [{map.TabelasStamp}] WITH (ROWLOCK, READPAST, UPDLOCK) SET " +
                $"{map.ScriptWhereInitial} = '{DateTimeOffset.Now.ToUnixTimeSeconds()}' " +
                $"WHERE {{WHERESET}}";

            var json = payload.Dados.DecompressFromBase64();
            // Dados must decode to a JSON array of QueryData. Grouping by IdPk stamps each key
            // once, and each group's Key is that IdPk string. A null deserialization result makes
            // Chunk below throw.
            var querydata = json.Deserializejson<List<QueryData>>()
                    ?.GroupBy(a => a.IdPk)
                    ?.Select(a => a)
                    ?.ToList();

            var parametros = map.ParametroDef.Split("|");
            // A composite key expands into an AND group and these groups are joined with OR, so
            // only 10 keys go into each UPDATE. A single key goes into an IN list, 50 per UPDATE,
            // e.g. 120 keys run as updates of 50, 50 and 20.
            int MaxParametroTransaction = parametros.Length > 1 ? 10 : 50;

            foreach (var lote in querydata.Chunk(MaxParametroTransaction))
            {
                string sql = string.Empty;
                if (parametros.Length > 1)
                    sql = sqlUpdateStamp.Replace("{WHERESET}", string.Join(" OR ", lote.Select(x => BuildWhereNoPrefix(parametros, x.Key))));
                else
                    sql = sqlUpdateStamp.Replace("{WHERESET}", BuildWhereIn(parametros[0], lote.Select(x => x.Key)));

                if (!string.IsNullOrEmpty(sql))
                    this.ExecuteSqlCommand(sql);
            }

            //verifica se ainda existe carga a ser processada
            var count = this.QueryFirstOrDefault<int>($"SELECT COUNT(*) AS qtde FROM [{map.TabelasStamp}] WITH (NOLOCK) WHERE {map.ScriptWhereInitial} IS NULL");

            return count > 0;
        }

        /// <summary>
        /// For ADD_OR_UPDATE the query is run and its JSON text becomes the data. Any other action
        /// stores the query text itself. Returns null when the data is empty. subscriberid must
        /// parse as a Guid.
        /// </summary>
        public Payload CreatePayload(string mapid, int ordem, string query, string subscriberid, string action)
        {
            if (action == "ADD_OR_UPDATE")
                query += $" FOR JSON PATH";
            this.Logger.Info($@"Obtendo dados da carga para o assinante: MapId: {mapid} - Assinante: {subscriberid}");

            var payload_dados = action == "ADD_OR_UPDATE" ? GetPayloadData(query) : query;
            // The hash is taken over the uncompressed text, and this is the value GravaPayload
            // compares against existing rows.
            var hash = Security.GetHash(payload_dados);
            if (string.IsNullOrEmpty(payload_dados))
            {
                this.Logger.Warn($@"Dados de carga não encontrados para o assinante: MapId: {mapid} - Assinante: {subscriberid} - Query: {query}");
                return null;
            }

            return new Payload
            {
                Action = action,
                AssinanteId = Guid.Parse(subscriberid.ToUpper()),
                DataCriacao = DateTime.Now,
                Dados = payload_dados.CompressToBase64(),
                Destino = mapid,
                Direcao = "Out",
                Hash = hash,
                Ordem = ordem

            };
        }

        /// <summary>
        /// A finished row, with log03_datafim set, does not block a new insert of the same data.
        /// Only an unfinished duplicate does.
        /// </summary>
        public void GravaPayload(string mapid, int ordem, string query, string subscriberid, string action)
        {
            var payload = CreatePayload(mapid, ordem, query, subscriberid, action);
            if (payload == null) return;

            //confere se a carga já está na base, caso já esteja, não grava duplicidade
            var sqlPayloadExists = $@"SELECT lp.log03_id FROM dtk.log03_payload lp WHERE lp.log03_destino = @mapid AND lp.sis03_id = @subscriberid AND lp.log03_hash = @hash AND lp.log03_datafim IS NULL";
            var alreadyExists = ModelContext.QueryFirstOrDefault<long?>(sqlPayloadExists, new { mapid, subscriberid = subscriberid.ToUpper(), hash = payload.Hash });
            if (!alreadyExists.HasValue)
            {
                //tudo certo, payload não existe na base, insere
                this.AddOrUpdate(payload);
                this.Logger.Info($@"Dados da carga gravados com sucesso para o assinante: MapId: {mapid} - Assinante: {subscriberid}");
            }
        }

        public void RemoveOldPayloadsFinish()
        {
            // Every finished payload is deleted, whatever its age.
            var scriptPayloadRemoveAll = $@"DELETE FROM dtk.log03_payload WHERE (log03_datafim IS NOT NULL) ";
            this.ExecuteSqlCommand(scriptPayloadRemoveAll);
        }

        /// <summary>
        /// A payload that is flagged with a send error, still unfinished, and started more than 10
        /// minutes ago has its flag and start time cleared. GetPendings then returns it again.
        /// </summary>
        public void RemoveStampOldPayloadsPendent()
        {
            var scriptPayloadRemovePendent = $@"
                UPDATE dtk.log03_payload
                SET 
                    log03_erroenvio = 0,
                    log03_datainicio = NULL
                WHERE 
                    log03_datainicio IS NOT NULL
                    AND log03_datainicio < DATEADD(MINUTE, -10, GETDATE())
                    AND log03_datafim IS NULL
                    AND log03_erroenvio = 1";
            this.ExecuteSqlCommand(scriptPayloadRemovePendent);
        }

        /// <summary>
        /// Returns null when no mapping exists for this ordem and subscriber. The query is
        /// ScriptSelect followed by ScriptWhereInitial, then the subscriber's filters, then FOR
        /// JSON PATH. The payload is returned without being saved, carrying the next load from the
        /// mapping's CargaInicialOrdem.
        /// </summary>
        public async Task<Payload> GetInitialPayLoad(Subscriber subscriber, int ordem)
        {
            return await Task.Run(() =>
            {
                using (var repMap = new MapeamentoRepository())
                {
                    var map = repMap.GetByOrdem(ordem, subscriber.Id, subscriber.TipoIntegracao);
                    if (map == null)
                        return default;

                    var script = map.ScriptSelect;
                    script += " " + map.ScriptWhereInitial;

                    //aplica os filtros registrados do map
                    script = subscriber.AplicaQueryFilters(script);

                    script += " FOR JSON PATH";

                    var data = ModelContext.Query<string>(script, null);

                    var proximaCarga = repMap.GetProximaCarga(map.CargaInicialOrdem, subscriber.TipoIntegracao);

                    return new EFModel.Data.Payload
                    {
                        Dados = String.Join("", data).CompressToBase64(),
                        DataCriacao = DateTime.Now,
                        Destino = map.Id,
                        Direcao = "OUT",
                        ProximaCarga = proximaCarga
                    };
                }
            });
        }

        /// <summary>
        /// Only Evnobex subscribers get a job record, and other types do nothing. The method always
        /// returns true.
        /// </summary>
        public async Task<bool> HandleDeleteRequest(string entidade, string id, Subscriber subscriber)
        {
            return await Task.Run(() =>
            {
                if (subscriber.TipoIntegracao == "Evnobex")
                {
                    // These parameter types match the four Args entries by position: a null
                    // context, the [sis18id] token, the entity and the upper-cased id.
                    var arguments = new string[] { "Hangfire.Server.PerformContext, Hangfire.Core", "System.Int64", "System.String", "System.String" };
                    var args = $"[null, [sis18id], '{entidade}', '{id.ToUpper()}']";
                    FenteDex.Library.DataObjects.JobData job = new FenteDex.Library.DataObjects.JobData()
                    {
                        Args = args,
                        Enqueue = false,
                        InvocationData = new FenteDex.Library.DataObjects.InvocationData()
                        {
                            Parameters = arguments,
                            Method = "DtkDelete",
                            Type = "FenteDex.Controllers.HangFireServices, FenteDex.Controllers"
                        },
                        Tipo = "JOB-DTK"
                    };
                    ModelContext.Hangfire_CreateJob(job);
                }
                return true;
            });
        }

        /// <summary>
        /// The incoming Dados is stored as received, without decompressing it, and is hashed in
        /// that form. Ordem is left unset.
        /// </summary>
        public async Task<bool> HandleInPayload(PayloadMessage carga, Subscriber subscriber)
        {
            return await Task.Run(() =>
            {
                var payload = new Payload()
                {
                    Action = carga.Action,
                    AssinanteId = Guid.Parse(subscriber.Id.ToUpper()),
                    DataCriacao = DateTime.Now,
                    Dados = carga.Dados,
                    Destino = carga.Destino,
                    Direcao = "In",
                    Hash = Security.GetHash(carga.Dados)
                };

                this.AddOrUpdate(payload);
                return true;
            });
        }

        /// <summary>
        /// Records one initial-load row per call. The result is true when AddOrUpdate returns a
        /// non-null entity.
        /// </summary>
        public async Task<bool> RegistraPayloadInicial(string subscriberid, string mapeamentoid, int quantidaderegistros, string status)
        {
            return await Task.Run(() =>
            {
                var regCarga = new REL02_SIS01XSIS03
                {
                    DataCarga = DateTime.Now,
                    MapeamentoId = mapeamentoid,
                    QuantidadeCarga = quantidaderegistros,
                    SubscriberId = subscriberid.ToUpper(),
                    Status = status
                };
                return this.AddOrUpdate(regCarga) != null;
            });
        }

        public async Task<bool> RegistraPayloadProcessado(long id)
        {
            return await Task.Run(() =>
            {
                // Setting log03_datafim removes the payload from GetPendings and makes it eligible
                // for RemoveOldPayloadsFinish.
                this.ExecuteSqlCommand($"UPDATE dtk.log03_payload SET log03_datafim = GETDATE() WHERE log03_id = {id}");
                return true;
            });
        }

        public async Task<string> RequestPDVsList(string filter)
        {
            return await Task.Run(() =>
            {
                // filter has the form key:value;key:value, and the value for the literal key
                // {empresaid} is taken, e.g. "{empresaid}:12;x:y" gives 12.
                var empresaid = filter.Split(";").Select(x => x.Split(":")).Where(x => x[0] == "{empresaid}").Select(x => x[1]).FirstOrDefault();
                if (string.IsNullOrEmpty(empresaid))
                    return default;

                using (var repMap = new MapeamentoRepository())
                {
                    var map = repMap.GetById("CAD05");
                    if (string.IsNullOrEmpty(map.ScriptSelect))
                        return default;

                    var script = map.ScriptSelect;
                    script += " " + map.ScriptWhereInitial + " FOR JSON PATH";
                    // The company id replaces the {empresaid} placeholder in the CAD05 mapping
                    // script, and the JSON rows are joined the same way as in GetPayloadData.
                    script = script.Replace("{empresaid}", empresaid);

                    var data = ModelContext.Query<string>(script, null);
                    return String.Join("", data);
                }
            });
        }
    }
}
