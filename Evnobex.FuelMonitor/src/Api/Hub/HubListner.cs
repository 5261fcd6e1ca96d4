/*
 * Keeps one SignalR client connection from this program to the "monitorhub" hub and answers calls
 * that the server makes on it, using the local repositories. Start runs RunConnectionLoopAsync on
 * the thread pool. That loop calls BuildConnection, which opens the connection, subscribes to its
 * Closed, Reconnecting and Reconnected events and registers every handler through the four
 * RegisterHandler methods; the loop then polls the connection state once a second and rebuilds the
 * connection when it drops. StopMonitoring removes the same handler names by hand, so a handler
 * added to a RegisterHandler method must also be added there. The _hubCnn field is shared by the
 * loop, the events, the two SetSync methods and Stop, and DisconnectHUB sets it back to null.
 */
using Microsoft.AspNetCore.SignalR.Client;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;

namespace Evnobex.FuelMonitor.Api.Hub
{
    /// <summary>
    /// Each handler opens its own repository for a single call and returns that repository's value
    /// to the server as the result of the invocation.
    /// </summary>
    public class HubListner : IDisposable
    {
        /// <summary>
        /// Built on the first read of Instance or IsConnected, so
        /// SistemaRepository.Instance.SystemInfo must be ready by then, because the constructor
        /// reads it.
        /// </summary>
        private static readonly Lazy<HubListner> _instance = new Lazy<HubListner>(() => new HubListner());
        private string _appId;
        /// <summary>
        /// Created by Start and cancelled by Stop; its token ends RunConnectionLoopAsync and aborts
        /// a pending StartAsync or delay.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Company id taken once at construction and sent as the client id header; Start and
        /// BuildConnection both refuse to go on when it is empty.
        /// </summary>
        private readonly string _conexaoId;
        private readonly string _hubName = "monitorhub";
        /// <summary>
        /// Null until BuildConnection succeeds and again after DisconnectHUB; members that use it
        /// without a null check need a live connection.
        /// </summary>
        private HubConnection _hubCnn;
        private Logger _logger;

        public HubListner()
        {
            // A change to EmpresaId after construction does not reach this field, but the
            // "empresas" header reads EmpresaId again on each build.
            _conexaoId = SistemaRepository.Instance.SystemInfo.EmpresaId;
            _hubName = "monitorhub";
        }

        public static HubListner Instance => _instance.Value;

        /// <summary>
        /// False both when no connection exists and when it is in any state other than Connected,
        /// including while it is reconnecting.
        /// </summary>
        public static bool IsConnected => _instance.Value?._hubCnn != null && _instance.Value._hubCnn.State == HubConnectionState.Connected;

        /// <summary>
        /// Only tears down the current connection; _cts is not cancelled, so a running
        /// RunConnectionLoopAsync will build a new connection. Use Stop to end the loop.
        /// </summary>
        public void Dispose() => DisconnectHUB();

        /// <summary>
        /// Only logs; RunConnectionLoopAsync sees the non-Connected state within about a second and
        /// disposes and rebuilds the connection.
        /// </summary>
        private Task _hubCnn_Closed(Exception arg)
        {
            Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi fechada!");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Handlers are added again here because _hubCnn_Reconnecting removed all of them, so each
        /// one ends up registered exactly once after a reconnect.
        /// </summary>
        private Task _hubCnn_Reconnected(string arg)
        {
            Logger.Info($"A conexão com o HUB({_hubName}) foi restabelecida!", arg);
            RegisterHandlerGlobal();
            RegisterHandlerMonitor();
            RegisterHandlerPOS();
            RegisterHandlerTanques();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes every handler so that _hubCnn_Reconnected can register them again without adding
        /// duplicates.
        /// </summary>
        private Task _hubCnn_Reconnecting(Exception arg)
        {
            Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi perdida...");
            StopMonitoring();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Checks its inputs, builds the connection, starts it synchronously and only then
        /// subscribes to the events and registers the handlers. Any failure is logged with the URL,
        /// hub name, header name and client id and then rethrown, so that the caller's retry logic
        /// takes over. The URL is a plain concatenation of MQUrl and the hub name, so MQUrl must
        /// already end with the path separator; a base ending in "/" yields ".../monitorhub".
        /// </summary>
        protected HubConnection BuildConnection(CancellationToken ct, string nameparameterclientid = "clienteid")
        {
            var mqurl = SistemaRepository.Instance.SystemInfo.MQUrl;
            try
            {
                if (string.IsNullOrEmpty(mqurl))
                    throw new Exception("MQ Url em branco!");

                if (string.IsNullOrEmpty(_hubName))
                    throw new Exception("Hub em branco!");

                if (string.IsNullOrEmpty(_conexaoId))
                    throw new Exception("ClientId em branco!");

                if (string.IsNullOrEmpty(nameparameterclientid))
                    throw new Exception("nameparameterclientId em branco!");

                _hubCnn = new HubConnectionBuilder()
                    .WithUrl(mqurl + _hubName,
                        (options) =>
                        {
                            // "clientename" carries the name of the id header itself, not a name
                            // value; "empresas" is "ATV_" followed by EmpresaId, so an id of 123
                            // gives "ATV_123".
                            options.Headers.Add("app", "monitor");
                            options.Headers.Add(nameparameterclientid, _conexaoId);
                            options.Headers.Add("clientename", nameparameterclientid);
                            options.Headers.Add("empresas", "ATV_" + SistemaRepository.Instance.SystemInfo.EmpresaId);
                            options.Headers.Add("use", "HubListner");
                        })
                    .WithAutomaticReconnect(new FenteDex.Library.DataObjects.MQProxys.AlwaysRetryPolicy())
                    .Build();
                // Wait blocks the calling thread until the start finishes; a failure or
                // cancellation reaches the catch below wrapped in an AggregateException.
                _hubCnn.StartAsync(ct).Wait();
                Logger.Info("Conexão com HUB (" + _hubName + ") iniciada com sucesso!");
                // Events are subscribed only after a successful start, so a failed start leaves
                // nothing attached to a connection that DisconnectHUB will dispose.
                _hubCnn.Closed += _hubCnn_Closed;
                _hubCnn.Reconnecting += _hubCnn_Reconnecting;
                _hubCnn.Reconnected += _hubCnn_Reconnected;
                RegisterHandlerGlobal();
                RegisterHandlerMonitor();
                RegisterHandlerPOS();
                RegisterHandlerTanques();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Erro ao conectar no HUB!" +
                                "\nDados a seguir: " +
                                "\n   - namehub (" + _hubName + ")" +
                                "\n   - mqurl (" + mqurl + ")" +
                                "\n   - nameparameterclientid (" + nameparameterclientid + ")" +
                                "\n   - clientid (" + _conexaoId + ") "
                              );
                // Rethrown so that RunConnectionLoopAsync can log the failure and retry with
                // backoff.
                throw;
            }

            return _hubCnn;
        }

        /// <summary>
        /// Returns at once when there is no connection, which lets both Stop and the loop's finally
        /// block call it in turn. It removes the handlers, detaches the events, starts disposal
        /// without awaiting it and clears the field at once.
        /// </summary>
        protected void DisconnectHUB()
        {
            if (_hubCnn == null) return;
            StopMonitoring();
            _hubCnn.Closed -= _hubCnn_Closed;
            _hubCnn.Reconnected -= _hubCnn_Reconnected;
            _hubCnn.Reconnecting -= _hubCnn_Reconnecting;
            // The ValueTask from DisposeAsync is not awaited, so disposal goes on in the
            // background after _hubCnn is already null.
            _hubCnn.DisposeAsync().ConfigureAwait(false);
            _hubCnn = null;
        }

        /// <summary>
        /// Registers the handlers for monitor setup and for syncing nozzles and tanks. Handlers
        /// that take an array read only element [0], so an empty array throws
        /// IndexOutOfRangeException inside the handler.
        /// </summary>
        protected void RegisterHandlerGlobal()
        {
            _hubCnn.On<ClienteParams[], MonitorCombustivel>("GetMonitorById", async (clienteparams) =>
            {
                var result = await Task.Run(() =>
                {
                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        // The first argument is null; the lookup uses only IdSearch from the first
                        // parameter object.
                        return _rep.SearchTyped(null, clienteparams[0].IdSearch);
                    }
                });
                return result;
            });

            _hubCnn.On<IEnumerable<SimpleCombo<Guid>>>("GetMonitores", async () =>
            {
                var result = await Task.Run(() =>
                {
                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        return _rep.GetMonitores(false);
                    }
                });
                return result;
            });

            // Unlike its neighbours, this handler logs a failure and returns null instead of
            // throwing it.
            _hubCnn.On<string>("GetNextCode", async () =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using (MonitoresRepository _rep = new MonitoresRepository())
                        {
                            return _rep.GetNextCode();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "GetNextCode");
                        return null;
                    }
                });
                return result;
            });

            _hubCnn.On<IEnumerable<SimpleCombo<int>>>("GetProtocolos", async () =>
            {
                var result = await Task.Run(() =>
                {
                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        return _rep.GetProtocolos();
                    }
                });
                return result;
            });

            ///SinronizaMonitor
            _hubCnn.On<MonitorSync[], bool>("HandleMonitorStatus", async (data) =>
            {
                // Monitor is turned into text with ToString and parsed again as
                // MonitorCombustivel, so its ToString must produce the JSON of a monitor.
                var result = await Task.Run(() =>
                {
                    var jsonmonitor = Json.Deserializejson<MonitorCombustivel>(data[0].Monitor.ToString());

                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        _rep.HandleMonitorStatus(jsonmonitor);
                        // Returns true whenever HandleMonitorStatus returns without throwing.
                        return true;
                    }
                });
                return result;
            });

            _hubCnn.On<MonitorSync[], object>("PostMonitor", async (data) =>
            {
                var result = await Task.Run(() =>
                {
                    var jsonmonitor = Json.Deserializejson<MonitorCombustivel>(data[0].Monitor.ToString());

                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        // Boxed to object because the handler is registered with an object result,
                        // so the value the server gets is whatever AddOrUpdate returns.
                        return (object)_rep.AddOrUpdate(jsonmonitor);
                    }
                });
                return result;
            });

            _hubCnn.On<ClienteParams[], bool>("RemoveMonitor", async (clienteparams) =>
            {
                var result = await Task.Run(() =>
                {
                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        // Monitors are stopped before the delete and restarted after it, even if
                        // Delete throws.
                        _rep.StopMonitors();
                        try
                        {
                            // The result the server gets is Delete's own boolean; the finally
                            // block still restarts the monitors when Delete throws.
                            return _rep.Delete(clienteparams[0].IdSearch);
                        }
                        finally
                        {
                            _rep.StartMonitors(true);
                        }
                    }
                });
                return result;
            });

            _hubCnn.On<bool>("ReiniciarMonitor", async () =>
            {
                var result = await Task.Run(() =>
                {
                    using (MonitoresRepository _rep = new MonitoresRepository())
                    {
                        _rep.Restart();
                        // True means only that Restart returned without throwing.
                        return true;
                    }
                });
                return result;
            });

            //SincronizaBicosTanques
            _hubCnn.On<BicosSync[], bool>("SetSyncBicos", async (data) =>
            {
                // Maps each incoming item to a Bico, taking MonitorId from the envelope,
                // NumeroBico as Numero and Preco0, Preco1, Preco2 as price levels 0 to 2. Items
                // are saved one at a time, so when the third of five fails, the first two stay
                // saved, the error is logged and false is returned.
                var result = await Task.Run(() =>
                {
                    using (BicosRepository _rep = new BicosRepository())
                    {
                        try
                        {
                            foreach (var item in data[0].Bicos)
                            {
                                var itemToSave = new Bico()
                                {
                                    Id = item.Id,
                                    CodigoMonitor = item.CodigoMonitor,
                                    Descricao = item.Descricao,
                                    Desativado = item.Desativado,
                                    EscalaQuantidade = item.EscalaQuantidade,
                                    EscalaValorUnitario = item.EscalaValorUnitario,
                                    ProdutoId = item.ProdutoId,
                                    MonitorId = data[0].MonitorId,
                                    Numero = item.NumeroBico,
                                    ValorLitro_Nivel0 = item.Preco0,
                                    ValorLitro_Nivel1 = item.Preco1,
                                    ValorLitro_Nivel2 = item.Preco2,
                                };
                                _rep.AddOrUpdate(itemToSave);
                            }
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "SetSyncBicos");
                            return false;
                        }
                        finally
                        {
                            _rep.Dispose();
                        }
                    }
                });
                return result;
            });

            _hubCnn.On<TanquesSync[], bool>("SetSyncTanques", async (data) =>
            {
                var result = await Task.Run(() =>
                {
                    // Same per-item upsert as SetSyncBicos, but without a catch: a failed item
                    // throws to the caller, and the items saved before it stay saved.
                    using (TanquesRepository _rep = new TanquesRepository())
                    {
                        foreach (var item in data[0].Tanques)
                        {
                            var itemToSave = new Tanque()
                            {
                                Id = item.Id,
                                CodigoMonitor = item.CodigoMonitor,
                                Descricao = item.Descricao,
                                Desativado = item.Desativado,
                                MonitorId = data[0].MonitorId,
                                Numero = item.NumeroTanque,
                            };
                            _rep.AddOrUpdate(itemToSave);
                        }
                        return true;
                    }
                });
                return result;
            });
        }

        /// <summary>
        /// Registers the handlers for fuelling records, meter readings, sales totals and the
        /// identifier memory of a monitor.
        /// </summary>
        protected void RegisterHandlerMonitor()
        {
            _hubCnn.On<AgendamentoData[], bool>("CriaAgendamentoAbs", async (agendamentos) =>
            {
                var result = await Task.Run(() =>
                {
                    using (AgendamentoRepository _rep = new AgendamentoRepository())
                    {
                        try
                        {
                            // Walks every element of the array, not just [0]; on a failure it logs
                            // the whole array and rethrows, and the schedules already created stay
                            // in place.
                            foreach (var item in agendamentos)
                            {
                                _rep.CriaAgendamento(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "CriaAgendamentoAbs()", agendamentos);
                            throw;
                        }
                        finally
                        {
                            _rep?.Dispose();
                        }
                    }
                    return true;
                });
                return result;
            });

            _hubCnn.On<QueryParams[], IEnumerable<AbastecimentoList>>("GetGestaoAbastecimentosList", async (queryparams) =>
            {
                // The repository call is awaited directly instead of being wrapped in Task.Run;
                // the using declaration disposes the repository when the lambda ends.
                using var _absRepos = new AbastecimentosRepository();
                try
                {
                    return await _absRepos.GetGestaoAbastecimentosList(queryparams[0]);
                }
                catch (Exception ex)
                {
                    // Only MonitorId is logged, so the other query parameters do not appear in the
                    // error entry.
                    Logger.Error<Exception>("GetGestaoAbastecimentosList(" + queryparams[0].MonitorId + ")", ex);
                    throw;
                }
                finally
                {
                    _absRepos?.Dispose();
                }
            });

            _hubCnn.On<QueryParams[], IEnumerable<AbastecimentoList>>("GetGestaoAbastecimentosDetalhesList", async (queryparams) =>
            {
                using var absRepos = new AbastecimentosRepository();
                try
                {
                    return await absRepos.GetGestaoAbastecimentosDetalhesList(queryparams[0]);
                }
                catch (Exception ex)
                {
                    Logger.Error<Exception>("GetGestaoAbastecimentosDetalhesList(" + queryparams[0].MonitorId + ")", ex);
                    throw;
                }
                finally
                {
                    absRepos?.Dispose();
                }
            });

            _hubCnn.On<QueryParams[], IEnumerable<AbastecimentoList>>("GetAbastecimentosPorPeriodo", async (queryparams) =>
            {
                using var absRepos = new AbastecimentosRepository();
                try
                {
                    return await absRepos.GetListaPorPeriodoAsync(queryparams[0]);
                }
                catch (Exception ex)
                {
                    Logger.Error<Exception>("GetListaPorPeriodoAsync(" + queryparams[0].MonitorId + ")", ex);
                    throw;
                }
                finally
                {
                    absRepos?.Dispose();
                }
            });

            _hubCnn.On<QueryParams[], decimal>("GetEncerranteFinalBico", async (queryparams) =>
            {
                var res = await Task.Run(() =>
                {
                    using (var absRepos = new AbastecimentosRepository())
                    {
                        try
                        {
                            // The synchronous repository call runs inside Task.Run so that the
                            // hub's callback is not blocked; it needs both MonitorId and BicoId
                            // from the first parameter object.
                            return absRepos.GetEncerranteFinalBico(queryparams[0].MonitorId, queryparams[0].BicoId);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error<Exception>($"GetEncerranteFinalBico({queryparams[0].MonitorId}, {queryparams[0].BicoId})", ex);
                            throw;
                        }
                        finally
                        {
                            absRepos.Dispose();
                        }
                    }
                });
                return res;
            });

            _hubCnn.On<QueryParams[], EncerranteInfo>("GetEncerrantesPorPeriodo", async (queryparams) =>
            {
                try
                {
                    using (var absRepos = new AbastecimentosRepository())
                    {
                        // The using block keeps the repository open until the awaited query has
                        // finished.
                        return await absRepos.GetEncerrantesPorPeriodoAsync(queryparams[0]);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error<Exception>("GetEncerrantesPorPeriodo(" + queryparams[0].MonitorId + ")", ex);
                    throw;
                }
            });

            _hubCnn.On<QueryParams[], decimal>("GetTotalVendaBico", async (queryparams) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using (var absRepos = new AbastecimentosRepository())
                        {
                            var dataInicial = queryparams[0].DataInicial;
                            var dataFinal = queryparams[0].DataFinal;
                            // Guid.Parse throws on a malformed id and on null, for both MonitorId
                            // and OperadorId; that error is logged with the monitor id and
                            // rethrown.
                            var monitorId = Guid.Parse(queryparams[0].MonitorId);
                            var OperadorId = Guid.Parse(queryparams[0].OperadorId);
                            return absRepos.GetTotalVendaBico(monitorId, dataInicial, dataFinal, OperadorId);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>("GetTotalVendaBico(" + queryparams[0].MonitorId + ")", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<QueryParams[], bool>("IdentificadorClear", async (queryparams) =>
            {
                var result = await Task.Run(() =>
                {
                    // This repository is created without a using block; a malformed MonitorId
                    // makes Guid.Parse throw before IdentificadorClear is called.
                    var _repos = new MonitoresRepository();
                    var monitorId = Guid.Parse(queryparams[0].MonitorId);
                    return _repos.IdentificadorClear(monitorId);
                });
                return result;
            });

            _hubCnn.On<IdentficadorSyncData[], IdentficadorSyncData[]>("IdentificadorAdd", async (syncdata) =>
            {
                var result = await Task.Run(() =>
                {
                    var _repos = new MonitoresRepository();
                    // Only syncdata[0].Cartoes is processed. Each card gets the memory position
                    // returned by IdentificadorAdd, and the same array, now holding those
                    // positions, is sent back to the server.
                    foreach (var item in syncdata[0].Cartoes)
                    {
                        item.PosicaoMemoria = _repos.IdentificadorAdd(syncdata[0].MonitorId, item);
                    }
                    return syncdata;
                });
                return result;
            });

            _hubCnn.On<QueryParams[], bool>("LiberaAbastecimentoPorVinculo", async (queryparams) =>
            {
                try
                {
                    using (var absRepos = new AbastecimentosRepository())
                    {
                        // Passes the whole first parameter object through; errors are logged with
                        // the monitor id and rethrown.
                        return await absRepos.LiberaAbastecimentoPorVinculo(queryparams[0]);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error<Exception>("LiberaAbastecimentoPorVinculo(" + queryparams[0].MonitorId + ")", ex);
                    throw;
                }
            });
        }

        /// <summary>
        /// These POS handlers take plain positional arguments instead of a parameter array. In
        /// several of them, idmonitor appears only in the error log.
        /// </summary>
        private void RegisterHandlerPOS()
        {
            _hubCnn.On<string, string, long, bool>("LiberaAbastecimentosReservado", async (idmonitor, idterminal, idsAbs) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var absRepos = new AbastecimentosRepository();
                        // A positive id clears only that one record; 0 or a negative id clears
                        // every record of the terminal whose status matches the list string.
                        if (idsAbs > 0)
                        {
                            return absRepos.ClearAbastecimentosEmUsoById(idsAbs);
                        }
                        // The two status codes are passed as one string that already holds the
                        // quote-comma-quote separator between them, so the repository receives PRE
                        // and VND together in a single argument.
                        return absRepos.ClearAbastecimentosEmUsoClient(idterminal, "PRE','VND");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"LiberaAbastecimentosReservado({idmonitor}, {idterminal}, {idsAbs})", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<string, string, PosCardData, long, PosCardData>("ObtemBufferDeMovAbastecimento", async (idmonitor, idterminal, entrada, idabastecimento) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var PosRepos = new PosCardRepository();
                        // The monitor id is not passed on; the buffer is built from the terminal,
                        // the input data and the record id.
                        return PosRepos.Obtem_BufferDeMovAbastecimento(idterminal, entrada, idabastecimento);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"ObtemBufferDeMovAbastecimento({idmonitor}, {idterminal}, {entrada}, {idabastecimento})", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<string, string, string, List<ProxyBombas>, IEnumerable<ProxyAbastecimento>>("ListaAbastecimentosEmAberto", async (idmonitor, idterminal, idFuncionario, bicoslist) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var absRepos = new AbastecimentosRepository();
                        var bicos = string.Empty;
                        if (bicoslist != null)
                        {
                            // Each code is formatted with three digits, quoted and joined with
                            // commas; for a numeric Codigo, codes 1 and 12 give "'001','012'". A
                            // null list leaves the filter empty, and so does an empty list.
                            bicos = string.Join(",", bicoslist?.Select(x => $"'{x.Codigo:000}'"));
                        }
                        var resultGestao = absRepos.GetAbastecimentosPendentes(idmonitor, idFuncionario, bicos, null);
                        // Id must parse as a long or the whole call fails; quantity and total are
                        // cast to decimal, and stock and usage flags are always 0 and false.
                        return resultGestao.Select(x => new ProxyAbastecimento()
                        {
                            Codigo = long.Parse(x.Id),
                            DataHora = x.DataMovimento,
                            Bico = x.BicoNumero,
                            IdProduto = x.ProdutoId.ToString(),
                            Descricao = x.BicoDescricao,
                            QtdeEstoqueAtual = 0,
                            IDFuncionario = x.IdentFid1,
                            IsUtilizado = false,
                            Qtde = (decimal)x.Quantidade,
                            Valor = (decimal)x.ValorTotal
                        }).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"ListaAbastecimentosEmAberto({idmonitor}, {idterminal}, {idFuncionario}, {bicoslist})", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<string, string, List<ProxyBico>>("ListaBicos", async (idmonitor, idterminal) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var bicRepos = new BicosRepository();
                        // A monitor id that is not a GUID is turned into an ArgumentException,
                        // which is logged and rethrown like any other failure.
                        if (!Guid.TryParse(idmonitor, out var monitorId))
                        {
                            throw new ArgumentException("O idmonitor deve ser um GUID válido.", nameof(idmonitor));
                        }
                        var list = bicRepos.GetBicos(monitorId, "");
                        // Only price level 0 is sent; a nozzle whose Status is -1 is reported as
                        // currently fuelling.
                        return list.Select(x => new ProxyBico()
                        {
                            Codigo = x.Numero,
                            Valor = (double)x.ValorLitro_Nivel0,
                            IdProduto = x.ProdutoId.ToString(),
                            Descricao = x.Descricao,
                            Qtde = 0,
                            IsAbastecendo = x.Status == -1
                        }).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"ListaBicos({idmonitor}, {idterminal})", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<string, string, string, int, string>("RelatorioPosAbastecimentosEmAberto", async (idmonitor, idterminal, idfuncionario, tamanholinha) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var PosRepos = new PosCardRepository();
                        // Returns the report text built by PosCardRepository for the terminal and
                        // employee; tamanholinha is passed through unchanged.
                        return PosRepos.Relatorio_Pos_AbastecimentosEmAberto(idterminal, idfuncionario, tamanholinha);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"Relatorio_Pos_AbastecimentosEmAberto({idmonitor}, {idterminal}, {idfuncionario}, {tamanholinha})", ex);
                        throw;
                    }
                });
                return result;
            });

            _hubCnn.On<string, string, string, string, bool>("SetUsoAbastecimentos", async (idmonitor, idterminal, idsAbs, idVinculo) =>
            {
                var result = await Task.Run(() =>
                {
                    try
                    {
                        using var PosRepos = new PosCardRepository();
                        // Both idsAbs and idVinculo stay strings here; any parsing of them is left
                        // to PosCardRepository.
                        return PosRepos.IsAtualizaAbastecimento(idsAbs, idVinculo);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error<Exception>($"SetUsoAbastecimentos({idmonitor}, {idterminal}, {idsAbs}, {idVinculo})", ex);
                        throw;
                    }
                });
                return result;
            });
        }

        /// <summary>
        /// Registers the handlers for tank schedules and for the current tank inventory.
        /// </summary>
        private void RegisterHandlerTanques()
        {
            _hubCnn.On<AgendamentoData[], bool>("CriaAgendamentoTnq", async (agendamentos) =>
            {
                var result = await Task.Run(() =>
                {
                    using (var _rep = new AgendamentoRepository())
                    {
                        // Creates every schedule in the array with no catch, so a failure throws
                        // to the caller after the earlier items were already created.
                        foreach (var item in agendamentos)
                        {
                            _rep.CriaAgendamento(item);
                        }
                        return true;
                    }
                });
                return result;
            });
            
            _hubCnn.On<QueryParams[], MedicaoProxy[]>("GetInventarioAtual", async (queryparams) =>
            {
                // An empty or null MonitorId returns an empty array right away, without opening a
                // repository.
                if (string.IsNullOrEmpty(queryparams[0].MonitorId))
                {
                    Logger.Warn("Monitor não encontrado (GetInventarioAtual)! " + queryparams[0].MonitorId);
                    return Array.Empty<MedicaoProxy>();
                }

                // The repository is opened outside Task.Run and disposed only after the awaited
                // work completes, so it stays open for the whole query.
                using (MonitoresRepository monitorRepos = new MonitoresRepository())
                {
                    var result = await Task.Run(() =>
                    {
                        // ToGuid (library extensions) gives Guid.Empty for a malformed id.
                        var listmedicoes = monitorRepos.CheckInventario(queryparams[0].MonitorId.ToGuid());

                        // A null inventory is passed to the server as null, not as an empty array.
                        if (listmedicoes == null) { return null; }

                        // Each measurement becomes a MedicaoProxy keyed by TanqueId, with
                        // IsRequeridoPdv always false and the raw reading text in StringMedicao.
                        var listproxymedicoes = listmedicoes.Select(item => new MedicaoProxy
                        {
                            Altura_Agua = item.AlturaAgua,
                            Altura_Produto = item.AlturaProduto,
                            DataHora_Movimento = item.DataMovimento,
                            IsRequeridoPdv = false,
                            Temperatura = item.Temperatura,
                            VolumeId = item.TanqueId,
                            Volume_20C = item.Volume20c,
                            Volume_Agua = item.VolumeAgua,
                            Volume_Atual = item.Volume,
                            Volume_Complementar = item.VolumeComplementar,
                            StringMedicao = item.StrFull
                        });

                        return listproxymedicoes?.ToArray();
                    });
                    
                    return result;
                }
            });
        }

        /// <summary>
        /// Removes all 28 method names that the four RegisterHandler methods add, ten each from the
        /// global and monitor sets, six POS and two tank names. It needs a non-null _hubCnn, which
        /// both of its callers ensure.
        /// </summary>
        protected void StopMonitoring()
        {
            _hubCnn.Remove("GetMonitorById");
            _hubCnn.Remove("GetMonitores");
            _hubCnn.Remove("GetNextCode");
            _hubCnn.Remove("GetProtocolos");
            _hubCnn.Remove("HandleMonitorStatus");
            _hubCnn.Remove("PostMonitor");
            _hubCnn.Remove("RemoveMonitor");
            _hubCnn.Remove("ReiniciarMonitor");
            _hubCnn.Remove("SetSyncBicos");
            _hubCnn.Remove("SetSyncTanques");
            _hubCnn.Remove("CriaAgendamentoAbs");
            _hubCnn.Remove("GetGestaoAbastecimentosList");
            _hubCnn.Remove("GetGestaoAbastecimentosDetalhesList");
            _hubCnn.Remove("GetAbastecimentosPorPeriodo");
            _hubCnn.Remove("GetEncerranteFinalBico");
            _hubCnn.Remove("GetEncerrantesPorPeriodo");
            _hubCnn.Remove("GetTotalVendaBico");
            _hubCnn.Remove("IdentificadorClear");
            _hubCnn.Remove("IdentificadorAdd");
            _hubCnn.Remove("LiberaAbastecimentoPorVinculo");
            _hubCnn.Remove("LiberaAbastecimentosReservado");
            _hubCnn.Remove("ObtemBufferDeMovAbastecimento");
            _hubCnn.Remove("ListaAbastecimentosEmAberto");
            _hubCnn.Remove("ListaBicos");
            _hubCnn.Remove("RelatorioPosAbastecimentosEmAberto");
            _hubCnn.Remove("SetUsoAbastecimentos");
            _hubCnn.Remove("CriaAgendamentoTnq");
            _hubCnn.Remove("GetInventarioAtual");
        }

        /// <summary>
        /// Created on first use and named after the runtime type's full name, so a subclass logs
        /// under its own name.
        /// </summary>
        protected Logger Logger => _logger ?? (_logger = LogManager.GetLogger(GetType().FullName));

        /// <summary>
        /// Builds connections until the token is cancelled. A successful build is followed by
        /// polling once a second, and the finally block disconnects each time the inner loop or a
        /// failure ends. A connection that drops is rebuilt at once, while failed builds wait 2, 4,
        /// 8, 16, then 30 seconds and keep 30 from then on.
        /// </summary>
        private async Task RunConnectionLoopAsync(CancellationToken ct)
        {
            // atraso entre tentativas de reconexão após falha inicial
            var baseDelay = TimeSpan.FromSeconds(2);
            // Cap on the wait; the doubling goes 16 to 32, which is clamped to 30.
            var maxDelay = TimeSpan.FromSeconds(30);
            var delay = baseDelay;

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    _hubCnn = BuildConnection(ct, "clienteid");

                    // Mantém vivo enquanto conectado; quem reconecta é o Automatic Reconnect do SignalR
                    // (AlwaysRetryPolicy) e os eventos _hubCnn_Closed/_hubCnn_Reconnected.
                    delay = baseDelay; // reset após sucesso na conexão inicial

                    // The loop ends as soon as the state is anything other than Connected,
                    // including Reconnecting, so the finally block disposes a reconnecting
                    // connection within about a second and the outer loop builds a new one.
                    while (_hubCnn.State == HubConnectionState.Connected && !ct.IsCancellationRequested)
                    {
                        // Cancellation during this wait throws OperationCanceledException, which
                        // the first catch turns into a break after the finally block has
                        // disconnected.
                        await Task.Delay(1000, ct).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Saída por cancelamento
                    break;
                }
                catch (Exception ex)
                {
                    // Log da falha de conexão e tentativa com backoff exponencial
                    Logger.Error<Exception>(ex);
                    // This wait also watches ct; a cancellation here is thrown from inside the
                    // catch block, so the OperationCanceledException clause above does not handle
                    // it, and it leaves the method after the finally block runs.
                    await Task.Delay(delay, ct).ConfigureAwait(false);
                    // Doubles the wait up to maxDelay: after waiting 8 seconds the next wait is
                    // 16, and after 16 it is 30, not 32.
                    delay = TimeSpan.FromSeconds(Math.Min(maxDelay.TotalSeconds, delay.TotalSeconds * 2));
                }
                finally
                {
                    // Garante limpeza quando saímos do estado de conectado (falha em tempo de sessão)
                    DisconnectHUB();
                }
            }
        }

        /// Sincronismo
        public bool SetSyncDescargas(IEnumerable<DescarregamentoProxy> descargas)
        {
            // Blocks until the server answers and needs a live connection; it sends AtivacaoId
            // together with the unloads copied into an array, and a server-side failure arrives
            // wrapped in an AggregateException from Result.
            return _hubCnn.InvokeAsync<bool>("SetSyncDescargas", SistemaRepository.Instance.SystemInfo.AtivacaoId, descargas.ToArray()).Result;
        }

        public bool SetSyncMedicoes(IEnumerable<MedicaoProxy> medicoes)
        {
            // Same blocking call and rules as SetSyncDescargas, for tank measurements.
            return _hubCnn.InvokeAsync<bool>("SetSyncMedicoes", SistemaRepository.Instance.SystemInfo.AtivacaoId, medicoes.ToArray()).Result;
        }

        public void Start(string appid)
        {
            _appId = appid;
            // Checked before the loop starts, so a missing company id fails Start at once instead
            // of failing every attempt inside the loop.
            if (string.IsNullOrEmpty(_conexaoId))
                throw new Exception("Código identificador de conexão não informado! (" + _hubName + ")");

            _cts = new CancellationTokenSource();
            // The loop's task is discarded; its errors are handled and logged inside the loop, and
            // Start returns before any connection exists.
            _ = Task.Run(() => RunConnectionLoopAsync(_cts.Token));
        }

        public void Stop()
        {
            // Cancelling first makes the loop leave its polling or waiting; any exception from
            // Cancel is ignored so that the disconnect below still runs.
            try { _cts?.Cancel(); } catch { }
            Logger.Info("Parando HubListner...");
            try
            {
                // DisconnectHUB may also run from the loop's finally block; its null check makes
                // whichever call comes second return at once.
                DisconnectHUB();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Erro ao parar o HubListner");
            }
        }
    }
}
