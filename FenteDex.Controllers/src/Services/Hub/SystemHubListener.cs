/*
 * Keeps a connection to the "systemhub" SignalR hub for session and status traffic.
 * StartMonitoring registers HeartBeat and ProgressInfo handlers that answer every hub call with
 * true, and StopMonitoring removes them. SessaoAtiva and SetStatusEmpresa call into the hub.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;
using System.Web.Hosting;
using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.Controllers.Services.Hub
{
    public sealed class SystemHubListener : BaseHubListener
    {
        private static readonly Lazy<SystemHubListener> _instance = new Lazy<SystemHubListener>(() => new SystemHubListener());

        public static SystemHubListener Instance => _instance.Value;

        #region ctor

        private SystemHubListener() : base("systemhub", "SystemHubListener")
        {
            HostingEnvironment.RegisterObject(this);
        }

        #endregion ctor

        protected override void StartMonitoring()
        {
            // The handler ignores the activation id and always replies true, so the reply only
            // shows that this connection answered.
            _hubCnn.On<string, bool>("HeartBeat", async (idativacao) =>
            {
                return await Task.Run(() =>
                {
                    return true;
                });
            });

            _hubCnn.On<string, bool>("ProgressInfo", async (idativacao) =>
            {
                return await Task.Run(() =>
                {
                    return true;
                });
            });
        }

        protected override void StopMonitoring()
        {
            _hubCnn.Remove("HeartBeat");
            _hubCnn.Remove("ProgressInfo");
        }

        public async Task<bool> SessaoAtiva(string sessaoid)
        {
            // Calls the hub's own HeartBeat method, which is separate from the client handler of
            // the same name registered above.
            return await _hubCnn.InvokeAsync<bool>(
                "HeartBeat",
                sessaoid);
        }

        public void SetStatusEmpresa(EmpresaStatus status)
        {
            // The non-generic InvokeAsync expects no return value, and the task is not awaited, so
            // the method returns before the hub handles the status.
            _hubCnn.InvokeAsync("StatusEmpresa", status);
        }
    }
}
