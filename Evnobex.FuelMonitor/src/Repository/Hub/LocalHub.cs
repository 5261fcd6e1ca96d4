/*
 * Runs a SignalR hub that tracks connected local monitor clients and relays status refresh
 * requests to them. On connect, the clienteid query parameter is mapped to the SignalR connection
 * id in a MessageQueueRepository. On disconnect, that mapping is removed by connection id.
 * RefreshStatusPista looks up the connection for the first monitor in the request, invokes the
 * same method on that client and returns its boolean reply. Exceptions in the connect and
 * disconnect handlers are logged, not rethrown.
 */
using Microsoft.AspNetCore.SignalR;
using NLog;
using System;
using System.Threading.Tasks;
using Evnobex.FuelMonitor.Api.Hub.Interfaces;
using Evnobex.FuelMonitor.BaseModels.Proxy;

namespace Evnobex.FuelMonitor.Repository.Hub
{
    //https://learn.microsoft.com/en-us/aspnet/core/tutorials/signalr-typescript-webpack?view=aspnetcore-9.0&tabs=visual-studio
    public class LocalHub : Microsoft.AspNetCore.SignalR.Hub<IMonitorHub>, IMonitorHub
    {
        #region Atributos
        private readonly NLog.Logger Logger;
        #endregion
        public LocalHub()
        {
            Logger = LogManager.GetLogger(GetType().FullName);
        }
        /// <summary>
        /// SignalR creates a new hub instance for each call, so this repository is new each time.
        /// Mappings made on connect are only found later if the repository keeps them outside the
        /// instance.
        /// </summary>
        public MessageQueueRepository conexaoRepository { get; set; } = new MessageQueueRepository();
        public override async Task OnConnectedAsync()
        {            
            var clienteId = Context.GetHttpContext().Request.Query["clienteid"];
            var connectionId = Context.ConnectionId;
            
            try
            {
                Logger.Info($"Conexão iniciada com o monitor local!\nClienteId:{clienteId} - Connection: {connectionId}");
                // A connection without clienteid is aborted without being registered, because
                // RefreshStatusPista could never find it by id.
                if (!string.IsNullOrEmpty(clienteId))
                {
                    conexaoRepository.AddOrUpdate(clienteId, connectionId, "PDV");
                    await base.OnConnectedAsync();
                }                    
                else
                    Context.Abort();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"OnConnectedAsync(clienteId:{clienteId},:connectionId:{connectionId}[Exception]");
            }
        }
        public override async Task OnDisconnectedAsync(Exception exception)
        {
            var clienteId = Context.GetHttpContext().Request.Query["clienteid"];
            var connectionId = Context.ConnectionId;
            
            try
            {
                Logger.Info($"Conexão finalizada!\nClienteId:{clienteId} - Connection: {connectionId}");
                conexaoRepository.Remove(connectionId);
                await base.OnDisconnectedAsync(exception);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"OnDisconnectedAsync(clienteId:{clienteId},:connectionId:{connectionId}[Exception]");
            }
        }

        /// <summary>
        /// Only queryparams[0].Id selects the target client. An empty array throws before any
        /// lookup happens.
        /// </summary>
        public async Task<bool> RefreshStatusPista(MonitorInfo[] queryparams)
        {
            Logger.Info($"Solicitação de agendamento recebida!" +
                       $"\nMonitor: {queryparams[0].Id}");

            string connectionId = conexaoRepository.GetConnectionId(queryparams[0].Id.ToString());

            if (!string.IsNullOrEmpty(connectionId))
            {                
                return await Clients.Client(connectionId).RefreshStatusPista(queryparams);
            }
                // Reached when no connection is registered for that id. The caller gets an
                // InvalidDataException instead of false.
                throw new System.IO.InvalidDataException($"Cliente não encontrado! (Id:{queryparams[0].Id})");
        }
    }
}
