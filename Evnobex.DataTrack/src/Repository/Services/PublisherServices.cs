/*
 * Creates integration payloads and sends them to subscribers through the HubListner connection.
 * HandleMapTrigger turns a trigger event into one stored payload per subscriber of an integration
 * type. SendPendingPayload later pushes the stored pending payloads and records start and end
 * times on them. SendPendingPayloadDashboard builds batched queries over a mapping's stamp table
 * for "Dash" subscribers and sends them directly. StampPayload forwards one stamp request to the
 * hub. Both send jobs requeue their own Hangfire job after a pause, so each one runs as a
 * continuous loop rather than on a fixed schedule.
 */
using Dapper;
using Hangfire;
using Hangfire.Server;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;
using FenteDex.Library.Interfaces;
using Evnobex.DataTrack.Api.Hub;
using Evnobex.DataTrack.Api.repository;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Repository;

namespace Evnobex.DataTrack.Repository.Services
{
    public class PublisherServices
    {
        private Logger _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly ISessionInfo _sessionInfo;

        /// <summary>
        /// A new scope is created here and its provider is kept for the whole life of this
        /// instance, so services resolved from it share that one scope.
        /// </summary>
        public PublisherServices(IServiceScopeFactory scopefactory)
        {
            _logger = NLog.LogManager.GetLogger(GetType().FullName);
            var scope = scopefactory.CreateScope();
            _serviceProvider = scope.ServiceProvider;
            _sessionInfo = _serviceProvider.GetService<ISessionInfo>();
        }

        /// <summary>
        /// An action of "ADD_OR_UPDATE" uses the mapping's select script with the trigger filter
        /// appended. Any other action uses the delete script with no extra filter. A missing
        /// mapping throws InvalidDataException before any subscriber is read.
        /// </summary>
        public void HandleMapTrigger(string mapid, string regid, string action, string tipointegracao)
        {
            _logger.Info("Trigger de payload ativada: MapId: " + mapid + " - RegId: " + regid);

            using (var repoMapeamento = new MapeamentoRepository())
            {
                using (var repoPayload = new PayloadRepository())
                {
                    var map = repoMapeamento.GetById(mapid);
                    if (map == null)
                    {
                        throw new InvalidDataException("Mapeamento de integração não encontrado!(Id:" + mapid + ")");
                    }
                    _logger.Info("Informações do mapeamento carregadas: MapId: " + mapid + " - RegId: " + regid);

                    var selectcommand = action == "ADD_OR_UPDATE" ? map.ScriptSelect : map.ScriptDelete;
                    if (action == "ADD_OR_UPDATE")
                    {
                        selectcommand = selectcommand + " " + map.ScriptWhereTrigger;
                    }

                    // regid is a comma-separated list, and the id at index r fills placeholder
                    // @p(r+1). For example, "15,ab'c" puts 15 into @p1 unquoted and N'ab''c' into
                    // @p2. Values that parse as long stay numeric, and all others become quoted
                    // Unicode literals with their single quotes doubled.
                    var ids = regid.Split(",");
                    for (int r = 0; r < ids.Length; r++)
                    {
                        selectcommand = selectcommand.Replace($"@p{r + 1}", long.TryParse(ids[r], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _) ? ids[r] : "N'" + ids[r].Replace("'", "''") + "'");
                    }

                    using (var repoAssinante = new SubscriberRepository())
                    {
                        _logger.Info("Obtendo lista de assinantes: MapId: " + mapid + " - RegId: " + regid);
                        // Each subscriber gets its own query through AplicaQueryFilters and its
                        // own payload record, so one trigger writes as many payloads as there are
                        // subscribers of that integration type.
                        var subscribers = repoAssinante.GetAllByTipoIntegracao(tipointegracao);

                        foreach (var subscriber in subscribers)
                        {
                            var filteredSelectCommand = subscriber.AplicaQueryFilters(selectcommand);
                            _logger.Info($"Gerando carga para o assinante: MapId: {mapid} - RegId: {regid} - Assinante: {subscriber.Id}");
                            repoPayload.GravaPayload(mapid, map.CargaInicialOrdem, filteredSelectCommand, subscriber.Id, action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hangfire retries are disabled because continuation comes from the Requeue call in
        /// finally, not from failed attempts.
        /// </summary>
        [AutomaticRetry(Attempts = 0)]
        public async Task SendPendingPayload(PerformContext context)
        {
            try
            {
                // The method blocks until the hub is connected, so no payload is marked as started
                // while there is nowhere to send it.
                await HubListner.Instance.WaitForConnectionAsync();

                using (var repo = new PayloadRepository())
                {
                    // This cleanup runs before GetPendings, so the pending list is read only after
                    // it has finished.
                    repo.RemoveStampOldPayloadsPendent();

                    var payloads = repo.GetPendings();

                    if (payloads.Any())
                    {
                        foreach (var payload in payloads)
                        {
                            try
                            {
                                // DataInicio is set before every attempt. DataFim is set only when
                                // SendPayLoad returns true, so a false result leaves a started
                                // payload with no end. An exception sets ErroEnvio instead, and in
                                // all three cases the payload is saved by AddOrUpdate.
                                payload.DataInicio = DateTime.Now;

                                if (HubListner.Instance.SendPayLoad(payload.AssinanteId.ToString(), payload))
                                {
                                    payload.DataFim = DateTime.Now;
                                }
                                else
                                {
                                    _logger.Error($"Resposta vazia ao enviar o payload, carimbo DataFim sem atualizar! Assinante: {payload.AssinanteId} - Id: {payload.Id}");
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex, $"Erro ao enviar o payload! Assinante: {payload.AssinanteId} - Id: {payload.Id}");
                                payload.ErroEnvio = true;
                            }
                            repo.AddOrUpdate(payload);
                        }
                    }
                    // This cleanup also runs when there were no pending payloads.
                    repo.RemoveOldPayloadsFinish();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                try
                {
                    // The 15-second sleep holds the worker thread, and then the same job id is put
                    // back in the queue. If Requeue throws, the error is only logged and the loop
                    // stops until something enqueues the job again.
                    Thread.Sleep(TimeSpan.FromSeconds(15));

                    BackgroundJob.Requeue(context.BackgroundJob.Id);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Erro ao reagendar JOB DTK_SPPV!");
                }
            }
        }

        [AutomaticRetry(Attempts = 0)]
        public async Task SendPendingPayloadDashboard(PerformContext context)
        {
            try
            {
                await HubListner.Instance.WaitForConnectionAsync();

                using (var repositorySys = new SistemaRepository())
                {
                    using (var repositorySubscriber = new SubscriberRepository())
                    {
                        // Only subscribers whose TipoIntegracao is "Dash" are loaded, and only
                        // mappings of the "Dash" type, ordered by CargaInicialOrdem. Nothing is
                        // sent unless both lists have entries.
                        var assinantes = repositorySubscriber.Get(a => a.TipoIntegracao == "Dash").ToList();
                        var mapsIntegration = repositorySys.GetMapsIntegrationPayLoad("Dash")?.OrderBy(a => a.CargaInicialOrdem);
                        if (mapsIntegration.Any() && assinantes.Any())
                        {
                            #region Carimba para novos assinantes
                            // For each subscriber flagged IsNew, ClearStamp is called on every
                            // mapping, and then the flag is cleared and saved, so this reset
                            // happens once per subscriber. ClearStamp receives only the mapping,
                            // not the subscriber.
                            foreach (var assinnew in assinantes.Where(a => a.IsNew))
                            {
                                using (var repo = new PayloadRepository())
                                {
                                    foreach (var map in mapsIntegration.OrderBy(a => a.CargaInicialOrdem))
                                    {
                                        repo.ClearStamp(map);
                                    }
                                }
                                assinnew.IsNew = false;
                                repositorySubscriber.AddOrUpdate(assinnew);
                            }
                            #endregion

                            foreach (var assin in assinantes)
                            {
                                foreach (var map in mapsIntegration.OrderBy(a => a.CargaInicialOrdem))
                                {
                                    var selectcommand = "";
                                    try
                                    {
                                        // ParametroDef holds column entries separated by '|'. A
                                        // plain name gets the "(alias)." prefix. An entry starting
                                        // with "CAST(" is rewritten to alias its column and keep
                                        // the column name. Any other entry containing "(" is kept
                                        // unchanged. For example, "Id|CAST(Data AS date)" becomes
                                        // "(alias).Id" and "CAST((alias).Data AS date) AS Data".
                                        var columns = map.ParametroDef.Split('|', StringSplitOptions.RemoveEmptyEntries)
                                            .Select(p => p.Contains("(") ?
                                                        // Verifica se o p começa com "CAST(" usando StartsWith
                                                        p.TrimStart().StartsWith("CAST(", StringComparison.OrdinalIgnoreCase) ?
                                                            Regex.Replace(
                                                                p,
                                                                @"CAST\s*\(\s*([a-zA-Z_][a-zA-Z0-9_]*)\s+AS\s+([^)]+)\)",
                                                                "CAST((alias).$1 AS $2) AS $1",
                                                                RegexOptions.IgnoreCase) :
                                                            p :
                                                        "(alias)." + p);
                                        // This list keeps the "AS name" parts and becomes the
                                        // select list of the Base CTE, for example "tp.Id,
                                        // CAST(tp.Data AS date) AS Data".
                                        var groupBy = string.Join(", ", columns).Replace("(alias)", "tp");

                                        // Cria uma cópia da lista para manipulação
                                        columns = columns.Select(a => Regex.Replace(a, @"\s+AS\s+[a-zA-Z_][a-zA-Z0-9_]*\s*$", "", RegexOptions.IgnoreCase)).ToList();
                                        var selectStr = string.Join(", ", columns);

                                        var selectGroupBy = selectStr.Replace("(alias)", "tp");
                                        // Each expression is paired across aliases a and tp. For
                                        // the example above this gives "a.Id = tp.Id AND
                                        // CAST(a.Data AS date) = CAST(tp.Data AS date)".
                                        var withOnJoin = string.Join(" AND ", columns.Select(item => item.Replace("(alias)", "a") + " = " + item.Replace("(alias)", "tp")));

                                        // Base takes at most 5000 distinct groups from the stamp
                                        // table where the ScriptWhereInitial column IS NULL,
                                        // sorted descending on every grouped expression. The
                                        // mapping's select script is then joined to Base by
                                        // replacing its {withBaseFrom} and {withBaseON}
                                        // placeholders.
                                        selectcommand = "WITH Base AS (SELECT TOP 5000 " + groupBy + " FROM " + "[" + map.TabelasStamp + "]" + " AS tp" + " WITH (NOLOCK)" + " WHERE " + map.ScriptWhereInitial + " IS NULL GROUP BY " + selectGroupBy + " ORDER BY " + string.Join(", ", selectGroupBy.Split(',').Select(x => x.Trim() + " DESC")) + ")" + Environment.NewLine + Environment.NewLine + map.ScriptSelect.Replace("{withBaseFrom}", " Base tp JOIN ").Replace("{withBaseON}", " ON " + withOnJoin + " ");
                                        // Each pass builds a payload from the same command text.
                                        // The loop goes on only while a payload is created, the
                                        // hub accepts it and SetStamp returns true. Any other
                                        // outcome ends the loop for this mapping.
                                        while (true)
                                        {
                                            using (var repo = new PayloadRepository())
                                            {

                                                var payload = repo.CreatePayload(map.Id, map.CargaInicialOrdem, selectcommand, assin.Id, "ADD_OR_UPDATE");
                                                if (payload != null)
                                                {
                                                    if (HubListner.Instance.SendPayLoad(assin.Id, payload))
                                                    {
                                                        if (repo.SetStamp(map, payload))
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.Error(ex, "Erro ao enviar o payload! Assinante: " + assin.Id + " - Id: " + map.Id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            finally
            {
                try
                {
                    // This job pauses for one minute before requeuing itself, and a failed Requeue
                    // is only logged, as in SendPendingPayload.
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                    BackgroundJob.Requeue(context.BackgroundJob.Id);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Erro ao reagendar JOB DTK_SPPD!");
                }
            }
        }

        /// <summary>
        /// This method does not wait for the hub; it fails at once if HubListner.IsConnected is
        /// false. A missing connection, a false result and any exception are all logged and never
        /// rethrown, so the caller cannot tell whether the stamp request was sent.
        /// </summary>
        public void StampPayload(string subscriber, string entidade, string id)
        {
            try
            {
                if (!HubListner.IsConnected)
                {
                    throw new InvalidOperationException($"HUB não conectado! Impossível enviar solicitação de carimbo. Destino: {subscriber} Entidade: {entidade} Id: {id}");
                }
                _logger.Info($"Enviando solicitação de carimbo. Destino: {subscriber} Entidade: {entidade} Id: {id}");

                var result = HubListner.Instance.SetStampPayload(subscriber, entidade, id);
                if (!result)
                {
                    throw new InvalidOperationException($"Erro ao solicitação de carimbo! Destino: {subscriber} Entidade: {entidade} Id: {id}");
                }
                _logger.Info($"Solicitação de carimbo enviada. Destino: {subscriber} Entidade: {entidade} Id: {id}");
            }
            catch (Exception err)
            {
                _logger.Error(err);
            }
        }
    }
}
