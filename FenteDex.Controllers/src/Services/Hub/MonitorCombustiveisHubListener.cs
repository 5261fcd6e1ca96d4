/*
 * Links the web application to the "monitorhub" SignalR hub in both directions. StartMonitoring
 * registers handlers that the hub calls to push batches of Descarregamento and Medicao data. Each
 * batch is copied into repository entities and saved, and then the handler replies true.
 * StopMonitoring removes those handlers by name. The public methods call hub methods about
 * abastecimentos, bicos, inventory, POS card buffers and tank scheduling, and most of them block
 * on Result until the reply arrives.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Hosting;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Repository.Combustiveis;

namespace FenteDex.Controllers.Services.Hub
{
    public sealed class MonitorCombustiveisHubListener : BaseHubListener
    {
        private static readonly Lazy<MonitorCombustiveisHubListener> _instance = new Lazy<MonitorCombustiveisHubListener>(() => new MonitorCombustiveisHubListener());

        public static MonitorCombustiveisHubListener Instance => _instance.Value;

        #region ctor

        private MonitorCombustiveisHubListener() : base("monitorhub", "MonitorCombustiveisHubListener")
        {
            HostingEnvironment.RegisterObject(this);
        }

        #endregion ctor

        protected override void StartMonitoring()
        {
            // The handler takes the activation id and an array of DescarregamentoProxy and returns
            // bool, so the hub gets true only after the batch is saved. The activation id is not
            // used. A null array makes Select throw, and then no true is returned.
            _hubCnn.On<string, DescarregamentoProxy[], bool>("SetSyncDescargas", async (idativacao, syncdata) =>
            {
                // Task.Run runs the synchronous repository save on a thread-pool thread, and the
                // awaited result becomes the handler's reply.
                return await Task.Run(() =>
                {
                    // The using block disposes the repository after each batch, so every push gets
                    // its own repository instance.
                    using (var rep = new DescarregamentosRepository())
                    {
                        // Each proxy is copied field by field into a new Descarregamento, and
                        // properties not listed keep their defaults. ToList materialises the whole
                        // batch before AddOrUpdate_Sync receives it.
                        rep.AddOrUpdate_Sync(syncdata.Select(a => new BaseModels.Combustiveis.Descarregamento
                        {
                            StringDescarga = a.StringDescarga,
                            Altura_Produto_Fim = a.Altura_Produto_Fim,
                            Altura_Produto_Inicio = a.Altura_Produto_Inicio,
                            DataHora_Captura = a.DataHora_Captura,
                            DataHora_Fim = a.DataHora_Fim,
                            DataHora_Inicio = a.DataHora_Inicio,
                            Temperatura_Fim = a.Temperatura_Fim,
                            Temperatura_Inicio = a.Temperatura_Inicio,
                            Volume_20C_Fim = a.Volume_20C_Fim,
                            Volume_20C_Inicio = a.Volume_20C_Inicio,
                            Volume_Agua_Fim = a.Volume_Agua_Fim,
                            Volume_Agua_Inicio = a.Volume_Agua_Inicio,
                            Volume_Atual_Fim = a.Volume_Atual_Fim,
                            Volume_Atual_Inicio = a.Volume_Atual_Inicio,
                            VolumeId = a.VolumeId
                        }).ToList());
                    }

                    return true;
                });
            });

            // Same pattern as SetSyncDescargas: the Medicao batch is mapped, saved through
            // MedicoesRepository and answered with true.
            _hubCnn.On<string, MedicaoProxy[], bool>("SetSyncMedicoes", async (idativacao, syncdata) =>
            {
                return await Task.Run(() =>
                {
                    using (var rep = new MedicoesRepository())
                    {
                        rep.AddOrUpdate_Sync(syncdata.Select(a => new BaseModels.Combustiveis.Medicao
                        {
                            StringMedicao = a.StringMedicao,
                            Altura_Agua = a.Altura_Agua,
                            Altura_Produto = a.Altura_Produto,
                            DataHora_Movimento = a.DataHora_Movimento,
                            IsRequeridoPdv = a.IsRequeridoPdv,
                            Temperatura = a.Temperatura,
                            Volume_20C = a.Volume_20C,
                            Volume_Agua = a.Volume_Agua,
                            Volume_Atual = a.Volume_Atual,
                            Volume_Complementar = a.Volume_Complementar,
                            VolumeId = a.VolumeId
                        }).ToList());
                    }

                    return true;
                });
            });
        }

        protected override void StopMonitoring()
        {
            // Remove drops every handler registered under the name, so a later StartMonitoring
            // adds one handler again rather than a second one.
            _hubCnn.Remove("SetSyncDescargas");
            _hubCnn.Remove("SetSyncMedicoes");
        }

        public bool LiberaAbastecimentosReservado(Guid clienteid, string idterminal, long idsAbs)
        {
            // The argument order must match the hub method's parameter order, because SignalR
            // binds invocation arguments by position.
            return _hubCnn.InvokeAsync<bool>(
                "LiberaAbastecimentosReservado",
                clienteid,
                idterminal,
                idsAbs).Result;

        }

        public BaseModels.DocumentosVendas.PosCard.Proxy.ProxyAbastecimentos[] ListaAbastecimentosEmAberto(Guid clienteid, string monitorid, string idterminal, string idFuncionario, System.Collections.Generic.List<BaseModels.DocumentosVendas.PosCard.Proxy.ProxyBombas> bicos = null)
        {
            // bicos defaults to null and is then sent to the hub as a null argument.
            return _hubCnn.InvokeAsync<BaseModels.DocumentosVendas.PosCard.Proxy.ProxyAbastecimentos[]>(
                "ListaAbastecimentosEmAberto",
                clienteid,
                monitorid,
                idterminal,
                idFuncionario,
                bicos).Result;
        }

        public AbastecimentoList[] ListaAbastecimentosPorPeriodo(QueryParams[] queryparams)
        {
            // The hub method name differs from this method's name: the call goes to
            // GetAbastecimentosPorPeriodo.
            return _hubCnn.InvokeAsync<AbastecimentoList[]>(
                "GetAbastecimentosPorPeriodo",
                queryparams).Result;
        }

        public BaseModels.DocumentosVendas.PosCard.Proxy.ProxyBicos[] ListaBicos(Guid clienteid, string idterminal)
        {
            return _hubCnn.InvokeAsync<BaseModels.DocumentosVendas.PosCard.Proxy.ProxyBicos[]>(
                "ListaBicos",
                clienteid,
                idterminal).Result;
        }

        public MedicaoProxy[] ListaMedicoesAtual(QueryParams[] queryparams)
        {
            // Calls the hub's GetInventarioAtual, not a method named after this one.
            return _hubCnn.InvokeAsync<MedicaoProxy[]>(
              "GetInventarioAtual",
              queryparams).Result;
        }

        public BaseModels.DocumentosVendas.PosCardData.PosCardData ObtemBufferDeMovAbastecimento(Guid clienteid, string idterminal, BaseModels.DocumentosVendas.PosCardData.PosCardData entradas, long idabastecimento)
        {
            return _hubCnn.InvokeAsync<BaseModels.DocumentosVendas.PosCardData.PosCardData>(
                 "ObtemBufferDeMovAbastecimento",
                 clienteid,
                 idterminal,
                 entradas,
                 idabastecimento).Result;
        }

        public string RelatorioPosAbastecimentosEmAberto(Guid clienteid, string idterminal, string idfuncionario, int tamanholinha)
        {
            return _hubCnn.InvokeAsync<string>(
                "RelatorioPosAbastecimentosEmAberto",
                clienteid,
                idterminal,
                idfuncionario,
                tamanholinha).Result;
        }

        /// <summary>
        /// vinculoinfo defaults to an empty string, which is sent as is when the caller omits it.
        /// </summary>
        public bool SetUsoAbastecimentos(Guid clienteid, string idterminal, string idabs, string vinculoinfo = "")
        {
            return _hubCnn.InvokeAsync<bool>(
                 "SetUsoAbastecimentos",
                 clienteid,
                 idterminal,
                 idabs,
                 vinculoinfo).Result;
        }

        public void CriaAgendamentoTnq(System.Collections.Generic.IEnumerable<AgendamentoData> data)
        {
            // The returned task is neither awaited nor kept, so this method returns before the hub
            // replies and the caller never sees the bool or a failure.
            _hubCnn.InvokeAsync<bool>("CriaAgendamentoTnq", data);
        }
    }
}
