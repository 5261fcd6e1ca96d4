/*
 * Keeps a SignalR client connection to a named hub alive in the background, rebuilding it with
 * backoff whenever it drops. Start launches two tasks sharing one cancellation source: a
 * connection loop that builds the connection and polls its state, and a worker draining a bounded
 * string queue. Subclasses hook into StartMonitoring and StopMonitoring, which run when a
 * connection is built, restored, lost or torn down. Stop cancels both tasks, disconnects and
 * unregisters from the hosting environment. Connection headers are derived from the system info
 * and the lowercased activation id.
 */
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Hosting;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Interfaces;
using FenteDex.Repository.Sistema;

namespace FenteDex.Controllers.Services.Hub
{
    public abstract class BaseHubListener : IRegisteredObject, IDisposable
    {
        private string _conexaoId;
        private string _conexaoName;
        private CancellationTokenSource _cts;

        protected HubConnection _hubCnn;
        private Logger _logger;

        private ISessionInfo _sessionInfo;
        private readonly string _uselistener;
        /// <summary>
        /// Set to 1 atomically by the first Start call and never reset here, so later Start calls,
        /// even after Stop, return without starting anything.
        /// </summary>
        private int _started;

        /// <summary>
        /// Bounded to 10000 items; a producer adding beyond that blocks until the worker takes
        /// items.
        /// </summary>
        private readonly BlockingCollection<string> _queue =
            new BlockingCollection<string>(10000);

        private readonly String _hubName;

        protected BaseHubListener(string hubname,
            string uselistener)
        {
            _hubName = hubname;
            _uselistener = uselistener;
        }

        public void Dispose()
        {
            DisconnectHUB();
        }

        /// <summary>
        /// Completing the queue ends GetConsumingEnumerable in the worker, which could otherwise
        /// wait forever on an empty queue even after cancellation.
        /// </summary>
        public void Stop(bool immediate)
        {
            try { _cts?.Cancel(); } catch { }
            DisconnectHUB();
            try { _queue?.CompleteAdding(); } catch { }
            HostingEnvironment.UnregisterObject(this);
        }

        private Task _hubCnn_Closed(Exception arg)
        {
            Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi fechada!");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Monitoring is resumed so subclass work restarts on the restored connection.
        /// </summary>
        private Task _hubCnn_Reconnected(string arg)
        {
            Logger.Info($"A conexão com o HUB({_hubName}) foi restabelecida!", arg);
            StartMonitoring();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Monitoring pauses while the client retries, so subclasses do not use a connection that
        /// is not connected.
        /// </summary>
        private Task _hubCnn_Reconnecting(Exception arg)
        {
            Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi perdida...");
            StopMonitoring();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each pass builds a connection and waits while it stays connected. Any other state, such
        /// as Reconnecting or Disconnected, ends the wait, and the finally block disposes the
        /// connection before a new one is built.
        /// </summary>
        private async Task RunConnectionLoopAsync(CancellationToken ct)
        {
            var baseDelay = TimeSpan.FromSeconds(2);
            var maxDelay = TimeSpan.FromSeconds(15);
            var delay = baseDelay;

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // A failed build throws here and goes to the backoff branch; the delay resets
                    // only after a successful build.
                    _hubCnn = BuildConnection(ct);
                    delay = baseDelay; // zera backoff após conectar

                    // Fica aqui enquanto conectado; sai quando desconecta
                    while (_hubCnn.State == HubConnectionState.Connected && !ct.IsCancellationRequested)
                        await Task.Delay(1000, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) { break; }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    await Task.Delay(delay, ct).ConfigureAwait(false);
                    // Doubling capped at 15 seconds gives waits of 2, 4, 8, 15, 15... seconds
                    // between failed attempts.
                    delay = TimeSpan.FromSeconds(Math.Min(maxDelay.TotalSeconds, delay.TotalSeconds * 2));
                }
                finally
                {
                    // Runs on every exit path, so no stale connection or event handlers survive
                    // into the next pass.
                    DisconnectHUB();
                }
            }
        }

        /// <summary>
        /// Items are taken one at a time; the token is checked only after an item arrives, so
        /// cancellation alone does not wake an idle worker.
        /// </summary>
        private async Task RunWorkerAsync(CancellationToken ct)
        {
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                if (ct.IsCancellationRequested) break;

                try
                {
                    await Task.CompletedTask;
                }
                catch (Exception ex) { Logger.Error(ex); }
            }
        }

        protected Logger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = LogManager.GetLogger(GetType().FullName);
                }
                return _logger;
            }
        }

        /// <summary>
        /// Resolved once from the service locator on first access and cached for the object's
        /// lifetime.
        /// </summary>
        protected ISessionInfo SessionInfo
        {
            get
            {
                if (_sessionInfo == null)
                {
                    _sessionInfo = DefaultServiceLocator.Current.Get<ISessionInfo>();
                }
                return _sessionInfo;
            }
        }

        protected InformacoesDoSistema SystemInfo
        {
            get
            {
                return SistemaRepository.Instance.SystemInfo;
            }
        }

        /// <summary>
        /// Validates the MQ URL, hub name, connection id and header name before building, and each
        /// blank value throws. Failures are logged with those values and rethrown to the caller,
        /// which here is the connection loop.
        /// </summary>
        protected virtual HubConnection BuildConnection(CancellationToken ct, string nameparameterclientid = "clienteid")
        {
            string mqurl = this.SystemInfo.MQUrl;

            try
            {
                if (string.IsNullOrEmpty(mqurl))
                {
                    throw new Exception($"MQ Url em branco!");
                }

                if (string.IsNullOrEmpty(_hubName))
                {
                    throw new Exception($"Hub em branco!");
                }

                if (string.IsNullOrEmpty(ConexaoId))
                {
                    throw new Exception($"ClientId em branco!");
                }

                if (string.IsNullOrEmpty(nameparameterclientid))
                {
                    throw new Exception($"nameparameterclientId em branco!");
                }

                // The hub address is the MQ URL with the hub name appended directly, with no
                // separator added. DTK_Modo "S" selects "backend_LOCAL" and "EMP_<id>" headers;
                // any other value selects "backend_NUVEM" and "HLD_<id>".
                _hubCnn = new HubConnectionBuilder()
                    .WithUrl(mqurl + _hubName, opts =>
                    {
                        opts.Headers.Add("app", $"backend_{(SystemInfo.DTK_Modo == "S" ? "LOCAL" : "NUVEM")}");
                        opts.Headers.Add(nameparameterclientid, ConexaoId);
                        opts.Headers.Add("clientename", nameparameterclientid);
                        opts.Headers.Add("empresas", $"{(SystemInfo.DTK_Modo == "S" ? "EMP" : "HLD")}_{ConexaoId}");
                        opts.Headers.Add("use", _uselistener);

                    })
                    .WithAutomaticReconnect(new AlwaysRetryPolicy())
                    .Build();

                // Blocks the calling thread until the start completes or the token is cancelled.
                _hubCnn.StartAsync(ct).Wait();
                Logger.Info($"Conexão com HUB ({_hubName}) iniciada com sucesso!");
                // Handlers are attached only after a successful start, and DisconnectHUB detaches
                // the same three.
                _hubCnn.Closed += _hubCnn_Closed;
                _hubCnn.Reconnecting += _hubCnn_Reconnecting;
                _hubCnn.Reconnected += _hubCnn_Reconnected;

                StartMonitoring();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Erro ao conectar no HUB!" +
                    $"\nDados a seguir: " +
                    $"\n   - namehub ({_hubName})" +
                    $"\n   - mqurl ({mqurl})" +
                    $"\n   - nameparameterclientid ({nameparameterclientid})" +
                    $"\n   - clientid ({ConexaoId}) ");
                throw;
            }

            return _hubCnn;
        }

        /// <summary>
        /// Polls every 500 ms with no timeout or cancellation, so it returns only once a connection
        /// reaches the Connected state.
        /// </summary>
        public async Task WaitForConnectionAsync()
        {
            while (_hubCnn == null || _hubCnn.State != HubConnectionState.Connected)
            {
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// The lowercased activation id is cached once non-empty; while it is null or empty, it is
        /// re-read from the system info on each access.
        /// </summary>
        protected virtual string ConexaoId
        {
            get
            {
                if (string.IsNullOrEmpty(_conexaoId))
                {
                    _conexaoId = SystemInfo.AtivacaoId?.ToLower();
                }
                return _conexaoId;
            }
        }

        protected virtual string ConexaoName
        {
            get
            {
                if (string.IsNullOrEmpty(_conexaoName))
                {
                    _conexaoName = "AtivacaoId";
                }
                return _conexaoName;
            }
        }

        /// <summary>
        /// Stops monitoring before detaching the handlers and clearing the field, so a later call,
        /// for example from Dispose after Stop, returns at the null check.
        /// </summary>
        protected virtual void DisconnectHUB()
        {
            if (_hubCnn == null)
            {
                return;
            }

            StopMonitoring();

            _hubCnn.Closed -= _hubCnn_Closed;
            _hubCnn.Reconnected -= _hubCnn_Reconnected;
            _hubCnn.Reconnecting -= _hubCnn_Reconnecting;
            _hubCnn.DisposeAsync().ConfigureAwait(false);
            _hubCnn = null;
        }

        protected virtual void StartMonitoring()
        {
        }

        protected virtual void StopMonitoring()
        {
        }

        public virtual void Start()
        {
            if (string.IsNullOrEmpty(ConexaoId))
            {
                throw new Exception($"Código identificador de conexão não informado! ({_hubName})");
            }

            // Only the first caller passes; concurrent or repeated calls return here.
            if (Interlocked.Exchange(ref _started, 1) == 1) return;

            _cts = new CancellationTokenSource();
            var ct = _cts.Token;

            // Both tasks run detached and receive the same token that Stop cancels.
            _ = Task.Run(() => RunConnectionLoopAsync(ct));
            _ = Task.Run(() => RunWorkerAsync(ct));
        }
    }
}
