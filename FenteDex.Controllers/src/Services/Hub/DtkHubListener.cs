namespace FenteDex.Controllers.Services.Hub
{
    using Microsoft.AspNetCore.SignalR.Client;
    using Newtonsoft.Json;
    using NLog;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web.Hosting;
    using FenteDex.Library.DataObjects.DataTrack;
    using FenteDex.Repository.Cadastros;
    using FenteDex.Repository.Combustiveis;
    using FenteDex.Repository.DocumentosFiscais;
    using FenteDex.Repository.DocumentosVendas;
    using FenteDex.Repository.Financeiro;
    using FenteDex.Repository.Sistema;

    /// <summary>
    /// Data-replication listener whose behaviour depends on SystemInfo.DTK_Modo. "S" (subscriber)
    /// registers handlers and connects. "P" only supplies a connection id and never starts. Any
    /// other value gives null ids.
    /// </summary>
    public sealed class DtkHubListener : BaseHubListener
    {
        /// <summary>
        /// Set only after the hub accepts SubscriberReady, so later ImReady calls return early.
        /// </summary>
        private bool isRegistered = false;
        private static readonly Lazy<DtkHubListener> _instance = new Lazy<DtkHubListener>(() => new DtkHubListener());

        public static DtkHubListener Instance => _instance.Value;

        #region ctor

        private DtkHubListener() : base("datatrackhub", "DtkHubListener")
        {
            HostingEnvironment.RegisterObject(this);
        }

        #endregion ctor

        protected override void StartMonitoring()
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                // Runs on the thread pool because ImReady waits for the connection, and
                // StartMonitoring must return first.
                Task.Run(() =>
                {
                    ImReady();
                });

                // True only when HandlePayload reports more than zero affected items. Any
                // exception is answered with false instead of faulting the invocation.
                _hubCnn.On<string, PayloadMessage, bool>("PayloadReceived", async (clienteid, payload) =>
                {
                    try
                    {
                        return (await SistemaRepository.Instance.HandlePayload(payload)) > 0;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });

                // Unknown entity codes are ignored but still acknowledged with true.
                _hubCnn.On<string, string, bool>("StampPayload", (entidade, id) =>
                {
                    switch (entidade)
                    {
                        case "CAD05":
                            using (var rep = new PontosDeVendaRepository())
                                rep.DtkStampId(id);
                            break;

                        case "DFE01":
                            using (var rep = new DocumentosFiscaisRepository())
                                rep.DtkStampId(id);
                            break;

                        case "DVS01":
                            using (var rep = new DocumentosVendasRepository())
                                rep.DtkStampId(id);
                            break;

                        case "FIN05":
                            using (var rep = new CaixasVendasRepository())
                                rep.DtkStampId(id);
                            break;
                    }

                    return true;
                });
            }
        }

        protected override void StopMonitoring()
        {
            if (SystemInfo.DTK_Modo == "S")
            {
                _hubCnn.Remove("PayloadReceived");
                _hubCnn.Remove("StampPayload");
            }
        }

        /// <summary>
        /// Publisher and subscriber each connect under their own configured id.
        /// </summary>
        protected override string ConexaoId
        {
            get
            {
                switch (SystemInfo.DTK_Modo)
                {
                    case "P":
                        return SystemInfo.DTK_PublisherId;

                    case "S":
                        return SystemInfo.DTK_SubscriberId;

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Name of the setting behind ConexaoId; keep both switches in step.
        /// </summary>
        protected override string ConexaoName
        {
            get
            {
                switch (SystemInfo.DTK_Modo)
                {
                    case "P":
                        return "DTK_PublisherId";

                    case "S":
                        return "DTK_SubscriberId";

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Only subscriber mode connects, so every other mode returns before base.Start.
        /// </summary>
        public override void Start()
        {
            if (SystemInfo.DTK_Modo != "S")
            {
                return;
            }

            base.Start();

            if (SystemInfo.DTK_Modo == "S" && SystemInfo.DTK_Tipo == "EVNOBEX")
            {
                Hangfire.BackgroundJob.Enqueue<HangFireServices>(a => a.DktStartMonitoring(null));
            }
        }

        /// <summary>
        /// Loads the initial data one payload at a time. A pass starts at ordem 0, and each payload
        /// names the next through ProximaCarga. A null payload or -1 ends the pass. Always returns
        /// true.
        /// </summary>
        private async Task<bool> ProcessPayloadInicial(SubscriberInfo subscriber)
        {
            System.Collections.Generic.Dictionary<string, int> payloadsFail = new System.Collections.Generic.Dictionary<string, int>();

            while (true)
            {
                var ordem = 0;
                while (ordem != -1)
                {
                    var payLoad = await _hubCnn.InvokeAsync<PayloadMessage>("RequestPayloadInicial", subscriber.PublisherId, ordem);

                    if (payLoad != null)
                    {
                        int retorno = -1;
                        var status = "OK";
                        try
                        {
                            retorno = await SistemaRepository.Instance.HandlePayload(payLoad);
                            if (payloadsFail.Any(a => a.Key == payLoad.Destino))
                            {
                                payloadsFail.Remove(payLoad.Destino);    // caso tenha ocorrido algum erro, mas depois passou, remove da lista de erro's.
                            }
                        }
                        catch (Exception e)
                        {
                            // Counts failures per Destino, starting at 1.
                            payloadsFail.AddOrUpdate(payLoad.Destino, (payloadsFail.ContainsKey(payLoad.Destino) ? payloadsFail[payLoad.Destino] + 1 : 1));
                            Logger.Error(e);
                            status = $"Erro ao processar a carga inicial (Ordem: {ordem})";
                        }
                        finally
                        {
                            // In finally so the publisher is told about every payload. When
                            // HandlePayload threw, retorno stays -1 and status carries the ordem.
                            await _hubCnn.InvokeAsync<bool>("RegistraPayloadInicial", subscriber.PublisherId, payLoad.Destino, retorno, status);
                        }

                        ordem = payLoad.ProximaCarga;
                    }
                    else
                    {
                        ordem = -1;
                    }
                }

                // A full pass from ordem 0, including payloads that already succeeded, is repeated
                // while any destination has failed 3 times or fewer. A Destino failing on every
                // pass reaches 4 after the fourth pass and no longer forces a retry.
                if (payloadsFail.Any(a => a.Value <= 3))
                {
                    Logger.Warn($"Existem {payloadsFail.Count} cargas iniciais que falharam no processamento. Tentando novamente...");
                    continue;
                }

                break;
            }

            return true;
        }

        /// <summary>
        /// Returns early without a subscriber id or once registered. Errors from registration or
        /// the initial load are only logged, and isRegistered stays true if the load fails after
        /// acceptance.
        /// </summary>
        public async void ImReady()
        {
            if (string.IsNullOrEmpty(SystemInfo.DTK_SubscriberId) || isRegistered)
            {
                return;
            }

            // SubscriberReady must not be sent before the connection is up.
            await WaitForConnectionAsync();

            var subscriber = new SubscriberInfo
            {
                Id = SystemInfo.DTK_SubscriberId,
                ChaveAutorizacao = SystemInfo.CloudApiSecret,
                PublisherId = SystemInfo.DTK_PublisherId,
                Tipo = SystemInfo.DTK_Tipo,
                QueryFilters = SystemInfo.DTK_QueryFilter,
                TenantId = SessionInfo.AppConfig.Tenant.Id
            };

            try
            {
                if (await _hubCnn.InvokeAsync<bool>("SubscriberReady", subscriber))
                {
                    isRegistered = true;
                    await ProcessPayloadInicial(subscriber);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
