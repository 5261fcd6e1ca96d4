/*
 * Keeps one process-wide SignalR client connection to the data-track hub, answers the hub's
 * server-to-client calls through repositories, and lets other code push payloads to the hub.
 * Configure must run before Instance or IsConnected is read, because both dereference the Lazy it
 * creates. Start launches a background loop that builds the connection and waits while it stays
 * Connected, then disposes it and builds a new one, waiting longer after each failure. Hub
 * handlers are registered after each successful start and each automatic reconnect, and removed
 * when reconnecting or disconnecting.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Interfaces;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Repository;

namespace Evnobex.DataTrack.Api.Hub;

/// <summary>
/// Monitor do HUB
/// </summary>
public class HubListner : IDisposable
{

    #region Variáveis Globais
    /// <summary>
    /// Null until Configure runs; the Lazy builds the listener on the first read of Instance or
    /// IsConnected.
    /// </summary>
    private static Lazy<HubListner> _instance;
    private string _appId;
    /// <summary>
    /// Created by Start and cancelled by Stop; its token ends the connection loop and interrupts
    /// the loop's delays.
    /// </summary>
    private CancellationTokenSource _cts;

    /// <summary>
    /// The tenant's publisher id, sent as the client id header; Start and BuildConnection both
    /// require it to be non-empty.
    /// </summary>
    private readonly string _conexaoId;
    private readonly string _hubName = "datatrackhub";
    /// <summary>
    /// The current connection. Each loop pass replaces it and DisconnectHUB sets it to null, so
    /// code that reads it must allow for null.
    /// </summary>
    private HubConnection _hubCnn;
    private Logger _logger;
    private readonly IServiceProvider _serviceProvider;
    private readonly ISessionInfo _sessionInfo;
    #endregion

    #region Construtores
    /// <summary>
    /// Construtor default
    /// </summary> 
    /// <param name="scopefactory">Factory do container DI</param>
    public HubListner(IServiceScopeFactory scopefactory)
    {
        _logger = LogManager.GetLogger(GetType().FullName);
        // The scope created here stays with the listener for its lifetime and supplies the session
        // info read below.
        _serviceProvider = scopefactory.CreateScope().ServiceProvider;
        _sessionInfo = _serviceProvider.GetService<ISessionInfo>();
        _conexaoId = _sessionInfo.AppConfig.Tenant.IntegracaoConfig.PublisherId;
        _hubName = "datatrackhub";
    }

    /// <summary>
    /// Configurar singleton
    /// </summary>
    /// <param name="scopeFactory">Factory do container DI</param>
    public static void Configure(IServiceScopeFactory scopeFactory)
    {
        // Only records the factory; no listener, scope or connection exists until the Lazy is
        // first read.
        _instance = new Lazy<HubListner>(() => new HubListner(scopeFactory));
    }
    #endregion

    #region Propriedades
    /// <summary>
    /// Instância de singleton da classe
    /// </summary>
    public static HubListner Instance => _instance.Value;
    /// <summary>
    /// False while no connection exists, and while it is connecting, reconnecting or disconnected.
    /// </summary>
    public static bool IsConnected => _instance.Value._hubCnn != null && (_instance.Value._hubCnn.State == HubConnectionState.Connected);
    #endregion

    #region Métodos
    /// <summary>
    /// Encerra a conexão com o HUB
    /// </summary>
    public void Dispose()
    {
        // Closes only the current connection; a loop started by Start keeps running until Stop
        // cancels its token.
        DisconnectHUB();
    }

    #region HubMethods
    /// <summary>
    /// Conexão com o HUB definida
    /// </summary>
    /// <param name="ct">Token de cancelamento</param>
    /// <param name="nameparameterclientid">Nome do QueryParameter que irá receber o id do cliente</param>
    protected HubConnection BuildConnection(CancellationToken ct, string nameparameterclientid = "clienteid")
    {
        string mqurl = _sessionInfo.AppConfig.Tenant.UrlMq;
        try
        {
            // Each check throws before any connection is built; the catch below logs the values
            // and rethrows.
            if (string.IsNullOrEmpty(mqurl)) throw new Exception("MQ Url em branco!");
            if (string.IsNullOrEmpty(_hubName)) throw new Exception("Hub em branco!");
            if (string.IsNullOrEmpty(_conexaoId)) throw new Exception("ClientId em branco!");
            if (string.IsNullOrEmpty(nameparameterclientid)) throw new Exception("nameparameterclientId em branco!");
            // The hub name is appended directly to the MQ URL, so that URL needs its trailing
            // separator.
            _hubCnn = new HubConnectionBuilder()
            .WithUrl(mqurl + _hubName, options =>
            {
                options.Headers.Add("app", "backend_datatrack");
                // The publisher id travels under the header named by nameparameterclientid
                // (default clienteid), while the clientename header carries that name itself
                // rather than a value.
                options.Headers.Add(nameparameterclientid, _conexaoId);
                options.Headers.Add("clientename", nameparameterclientid);
                options.Headers.Add("empresas", "HLD_" + _sessionInfo.AppConfig.Tenant.IntegracaoConfig.PublisherId);
                options.Headers.Add("use", "HubListner");
            })
            .WithAutomaticReconnect(new AlwaysRetryPolicy())
            .Build();

            // Blocks the calling thread until the handshake finishes or fails. A failure arrives
            // wrapped in AggregateException, and the catch below logs and rethrows it.
            _hubCnn.StartAsync(ct).Wait();

            Logger.Info($"Conexão com HUB ({_hubName}) iniciada com sucesso!");
            // The lifecycle events are attached only after the start has succeeded.
            _hubCnn.Closed += _hubCnn_Closed;
            _hubCnn.Reconnecting += _hubCnn_Reconnecting;
            _hubCnn.Reconnected += _hubCnn_Reconnected;
            StartMonitoring();
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"Erro ao conectar no HUB!\nDados a seguir: \n   - namehub ({_hubName})\n   - mqurl ({mqurl})\n   - nameparameterclientid ({nameparameterclientid})\n   - clientid ({_conexaoId}) ");
            throw;
        }
        return _hubCnn;
    }

    private Task _hubCnn_Closed(Exception arg)
    {
        this.Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi fechada!");
        return Task.CompletedTask;
    }

    private Task _hubCnn_Reconnected(string arg)
    {
        this.Logger.Info($"A conexão com o HUB({_hubName}) foi restabelecida!", arg);
        // Automatic reconnect keeps the same connection object, so the handlers that Reconnecting
        // removed are registered again here.
        StartMonitoring();
        return Task.CompletedTask;
    }

    private Task _hubCnn_Reconnecting(Exception arg)
    {
        this.Logger.Error(arg, $"A conexão com o HUB({_hubName}) foi perdida...");
        // Handlers are dropped while the link is down and restored by the Reconnected handler.
        StopMonitoring();
        return Task.CompletedTask;
    }

    protected void DisconnectHUB()
    {
        // Returns early when no connection exists, so a second call from Stop, Dispose or the
        // loop's finally does nothing.
        if (_hubCnn == null) return;
        StopMonitoring();
        // The events are detached before disposal so the disposed connection no longer calls into
        // this listener's handlers.
        _hubCnn.Closed -= _hubCnn_Closed;
        _hubCnn.Reconnected -= _hubCnn_Reconnected;
        _hubCnn.Reconnecting -= _hubCnn_Reconnecting;
        _hubCnn.DisposeAsync().ConfigureAwait(false);
        // Clearing the field makes IsConnected false, and WaitForConnectionAsync keeps polling
        // until the loop builds a new connection.
        _hubCnn = null;
    }

    /// <summary>
    /// Método responsável por começar as escutas das ocorrências de HUB
    /// </summary>
    void StartMonitoring()
    {
        try
        {
            // Removing first keeps one handler per method name when this runs again after a
            // reconnect.
            StopMonitoring();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Erro ao finalizar escutas abertas no HUB!");
        }

        #region Solicitação de Payload Inicial
        // Each handler's return value is sent back to the hub as the result of the server's
        // invocation.
        _hubCnn.On<string, int, Payload>("PayloadInicialRequested", async (subscriberid, ordem) =>
        {
            using var subscriberRepos = new SubscriberRepository();
            // Matches a stored Id equal to the incoming id in all lower case or all upper case.
            // With no match, the handler throws instead of returning a payload.
            var subscriber = subscriberRepos.FirstOrDefault(x => x.Id == subscriberid.ToLower() || x.Id == subscriberid.ToUpper());
            if (subscriber == null)
                throw new InvalidDataException("Dados do assinante não encontrados!(Id:" + subscriberid);

            using var payLoadRepos = new PayloadRepository();
            // Each call creates its own repository instances and disposes them when the handler
            // ends, so no repository is shared between hub calls.
            return await payLoadRepos.GetInitialPayLoad(subscriber, ordem);
        });
        #endregion

        #region Recebendo Payload
        _hubCnn.On<string, PayloadMessage, bool>("PayloadReceived", async (clienteid, payload) =>
        {
            using var subscriberRepos = new SubscriberRepository();
            // This subscriber is found by the payload's WhoId, compared exactly, rather than by
            // the first argument.
            var subscriber = subscriberRepos.FirstOrDefault(x => x.Id == payload.WhoId);
            if (subscriber == null)
                throw new InvalidDataException("Dados do assinante não encontrados!(Id:" + payload.WhoId);
            using var payLoadRepos = new PayloadRepository();
            return await payLoadRepos.HandleInPayload(payload, subscriber);
        });
        #endregion

        #region Registra Inicio da Carga
        _hubCnn.On<string, string, int, string, bool>("RegistraPayloadInicial", async (subscriberid, mapeamentoid, quantidaderegistros, status) =>
        {
            using var payLoadRepos = new PayloadRepository();
            // Passes the values straight to the repository without looking up the subscriber.
            return await payLoadRepos.RegistraPayloadInicial(subscriberid, mapeamentoid, quantidaderegistros, status);
        });
        #endregion

        #region Registra Payload Processado
        _hubCnn.On<string, long, bool>("RegistraPayloadProcessado", async (subscriberid, id) =>
        {
            using var subscriberRepos = new SubscriberRepository();
            // The subscriber lookup only checks that the subscriber exists; the processed mark is
            // set from the id alone.
            var subscriber = subscriberRepos.FirstOrDefault(x => x.Id == subscriberid.ToLower() || x.Id == subscriberid.ToUpper());
            if (subscriber == null)
                throw new InvalidDataException("Dados do assinante não encontrados!(Id:" + subscriberid);
            using var payLoadRepos = new PayloadRepository();
            return await payLoadRepos.RegistraPayloadProcessado(id);
        });
        #endregion

        #region Request PDVs List
        _hubCnn.On<string,string>("RequestPDVsList", async (subscriberid) =>
        {
            using var subscriberRepos = new SubscriberRepository();
            var subscriber = subscriberRepos.FirstOrDefault(x => x.Id == subscriberid.ToLower() || x.Id == subscriberid.ToUpper());
            if (subscriber == null)
                throw new InvalidDataException("Dados do assinante não encontrados!(Id:" + subscriberid);

            using var payLoadRepos = new PayloadRepository();
            // The list is built from the subscriber's stored QueryFilters.
            return await payLoadRepos.RequestPDVsList(subscriber.QueryFilters);
        });
        #endregion

        #region Subscriber Ready
        _hubCnn.On<SubscriberInfo, bool>("SubscriberReady", async (data) =>
        {

            using var subscriberRepos = new SubscriberRepository();
            // Copies the hub's SubscriberInfo into a new Subscriber entity, mapping Tipo to
            // TipoIntegracao. The handler returns true once Register completes.
            var subscriber = new Subscriber
            {
                ChaveAutorizacao = data.ChaveAutorizacao,
                QueryFilters = data.QueryFilters,
                Id = data.Id,
                TenantId = data.TenantId,
                TipoIntegracao = data.Tipo,
            };
            await subscriberRepos.Register(subscriber);
            return true;
        });
        #endregion

    }

    /// <summary>
    /// Método responsável por parar as escutas do HUB
    /// </summary>
    protected void StopMonitoring()
    {
        // The null-conditional calls let this run before any connection exists or after
        // DisconnectHUB.
        _hubCnn?.Remove("PayloadInicialRequested");
        _hubCnn?.Remove("PayloadReceived");
        _hubCnn?.Remove("RegistraPayloadInicial");
        _hubCnn?.Remove("RegistraPayloadProcessado");
        _hubCnn?.Remove("RequestPDVsList");
        _hubCnn?.Remove("RequestPendingPayload");
        _hubCnn?.Remove("SubscriberReady");
    }


    #endregion

    protected Logger Logger => _logger ?? (_logger = LogManager.GetLogger(this.GetType().FullName));


    #endregion

    #region Loop de Conexão
    /// <summary>
    /// Método responsável por manter conexão ativa com o HUB
    /// </summary>
    /// <param name="ct">Token de cancelado</param>
    private async Task RunConnectionLoopAsync(CancellationToken ct)
    {
        // backoff exponencial simples
        var baseDelay = TimeSpan.FromSeconds(2);
        var maxDelay = TimeSpan.FromSeconds(30);
        // With a 2 s base and a 30 s cap, successive failed attempts wait 2, 4, 8 and 16 s, then
        // 30 s for every later try. A successful build resets the wait to 2 s.
        var delay = baseDelay;

        while (!ct.IsCancellationRequested)
        {
            try
            {
                // BuildConnection registers the handlers and returns only after the connection has
                // started.
                _hubCnn = BuildConnection(ct);

                // se iniciar com sucesso, reseta o delay
                delay = baseDelay;

                // apenas “segura” o loop enquanto conectado
                while (_hubCnn.State == HubConnectionState.Connected && !ct.IsCancellationRequested)
                {
                    // Polls once a second. When the state leaves Connected, including during an
                    // automatic reconnect, the inner loop ends. The finally block then disposes
                    // the connection, and the outer loop builds a new one at once, with no delay.
                    await Task.Delay(1000, ct).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation from Stop ends the loop; the finally block still disconnects first.
                break;
            }
            catch (Exception ex)
            {
                // Any other failure, including a start failure wrapped by Wait, is logged and
                // followed by the backoff wait.
                Logger.Error(ex);

                // espera antes de tentar de novo
                await Task.Delay(delay, ct).ConfigureAwait(false);

                // aumenta delay até o máximo
                delay = TimeSpan.FromSeconds(Math.Min(maxDelay.TotalSeconds, delay.TotalSeconds * 2));
            }
            finally
            {
                // garante limpeza antes de tentar reconectar
                DisconnectHUB();
            }
        }
    }


    #endregion

    #region Envio para o Hub
    /// <summary>
    /// Método responsável por informar o HUB que temos payload inicial
    /// </summary>
    /// <param name="subscriber">Subscriber alvo</param>
    /// <param name="entidade">Entidade</param>
    /// <param name="id">Id da entidade</param>
    public bool SetStampPayload(string subscriber, string entidade, string id)
    {
        // Needs a live connection, since _hubCnn is dereferenced directly; callers can await
        // WaitForConnectionAsync first. Result blocks until the hub answers.
        return _hubCnn.InvokeAsync<bool>("StampPayload", subscriber, entidade, id).Result;
    }
    /// <summary>
    /// Enviar payload para o HUB
    /// </summary>
    /// <param name="id">Id do évento</param>
    /// <param name="data">payload a ser enviado</param>
    public bool SendPayLoad(string id, Payload data)
    {
        // Same precondition and blocking behaviour as SetStampPayload.
        return _hubCnn.InvokeAsync<bool>("SendPayLoad", id, data).Result;
    }

    public async Task WaitForConnectionAsync()
    {
        // Polls every 500 ms with no timeout or cancellation of its own, so it returns only once a
        // connection reaches Connected.
        while (_hubCnn == null || _hubCnn.State != HubConnectionState.Connected)
        {
            await Task.Delay(500);
        }
    }

    #endregion

    #region Inicia a escuta do HUB
    /// <summary>
    /// Inicia loop de  conexão com o HUB para o hubName informado.
    /// </summary>
    public void Start(string appid)
    {
        _appId = appid;
        // Fails at once on a missing publisher id, instead of letting the background loop retry it
        // with backoff.
        if (string.IsNullOrEmpty(_conexaoId))
            throw new Exception("Código identificador de conexão não informado! (" + _hubName + ")");

        _cts = new CancellationTokenSource();
        // The loop runs in the background, so Start returns without waiting for a connection.
        _ = Task.Run(() => RunConnectionLoopAsync(_cts.Token));
    }

    public void Stop()
    {
        // Cancelling first makes the loop exit instead of rebuilding the connection that the call
        // below closes.
        try { _cts?.Cancel(); } catch { /* ignore */ }
        Logger.Info("Parando HubListner...");
        try
        {
            DisconnectHUB();
        }
        catch (Exception ex)
        {
            Logger.Warn(ex, "Erro ao parar o HubListner");
        }
    }
    #endregion

}
