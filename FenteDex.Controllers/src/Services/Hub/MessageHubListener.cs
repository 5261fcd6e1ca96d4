/*
 * Forwards chat and alert calls from the web application to the "messagehub" SignalR hub through
 * one connection held by the base listener. Each public method sends its arguments under a hub
 * method name and hands back the hub's reply. The Get methods block on Result. The send and
 * read-marking methods return the pending task instead. No client-side handlers are registered, so
 * the hub can answer calls from here but nothing it pushes is handled by this listener.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Hosting;
using FenteDex.BaseModels.MessageQueue.Proxys;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Repository.Sistema;

namespace FenteDex.Controllers.Services.Hub
{
    public sealed class MessageHubListener : BaseHubListener
    {
        /// <summary>
        /// Lazy creates the single instance on first use of Instance, and its default thread-safe
        /// mode means concurrent first callers still get one object.
        /// </summary>
        private static readonly Lazy<MessageHubListener> _instance = new Lazy<MessageHubListener>(() => new MessageHubListener());

        public static MessageHubListener Instance => _instance.Value;

        #region ctor

        private MessageHubListener() : base("messagehub", "MessageHubListener")
        {
            // Registering with the hosting environment lets ASP.NET notify this object when the
            // application shuts down; RegisterObject accepts only an IRegisteredObject, so the
            // base listener must implement it.
            HostingEnvironment.RegisterObject(this);
        }

        #endregion ctor

        /// <summary>
        /// No handlers are registered here, so StopMonitoring has nothing to remove.
        /// </summary>
        protected override void StartMonitoring()
        {
        }

        protected override void StopMonitoring()
        {
        }

        public List<ConversaAtiva> GetActiveConversation(string usuarioId)
        {
            // Result blocks the calling thread until the hub replies, and a hub or connection
            // failure surfaces here wrapped in an AggregateException.
            return _hubCnn.InvokeAsync<List<ConversaAtiva>>("GetActiveConversation", usuarioId).Result;
        }

        public CentralMensagem GetAnexoById(long mensagemId)
        {
            return _hubCnn.InvokeAsync<CentralMensagem>("GetAnexoById", mensagemId).Result;
        }

        public string GetAnexoFilenameById(long mensagemId)
        {
            return _hubCnn.InvokeAsync<string>("GetAnexoFilenameById", mensagemId).Result;
        }

        public object GetChatActive(string usuarioDestinoId, string usuarioOrigemId)
        {
            // The reply is read as a list of ConversaAtiva but returned as object, so callers must
            // cast it back.
            return _hubCnn.InvokeAsync<List<ConversaAtiva>>("GetChatActive", usuarioDestinoId, usuarioOrigemId).Result;
        }

        public int GetNovasMensagens(string usuarioDestinoId, string usuarioOrigemId)
        {
            return _hubCnn.InvokeAsync<int>("GetNovasMensagens", usuarioDestinoId, usuarioOrigemId).Result;
        }

        public int GetNovosAlertas(string empresaId)
        {
            return _hubCnn.InvokeAsync<int>(
                "GetNovosAlertas",
                empresaId).Result;
        }

        public Task EnviarMensagemHubChat(CentralMensagem mensagem)
        {
            return _hubCnn.InvokeAsync<bool>("EnviarMensagemHubChat", mensagem);
        }

        public Task MensagemLidaHubChat(string usuarioOrigemId)
        {
            return _hubCnn.InvokeAsync<bool>("MensagemLidaHubChat", usuarioOrigemId);
        }

        public async Task<ReceiveDownloadLink> ReceiveDownloadLink(ReceiveDownloadLink download)
        {
            return await _hubCnn.InvokeAsync<ReceiveDownloadLink>("ReceiveDownloadLink", download);
        }

        public async Task<string> SendError(string message)
        {
            return await _hubCnn.InvokeAsync<string>("SendError", message);
        }

        public Task<bool> SendMessage(NovaMensagem novaMensagem)
        {
            return _hubCnn.InvokeAsync<bool>(
                "SendMessage",
                novaMensagem);
        }

        public Task<bool> SendMessageUsersOrGroups(NovaMensagem novaMensagem)
        {
            return _hubCnn.InvokeAsync<bool>(
                "SendMessageUsersOrGroups",
                novaMensagem);
        }

        public Task<bool> SetMensagemLida(string usuarioDestinoId, string usuarioOrigemId)
        {
            return _hubCnn.InvokeAsync<bool>("SetMensagemLida", usuarioDestinoId, usuarioOrigemId);
        }

        public async Task<string> SendStatusUpdate(string message)
        {
            return await _hubCnn.InvokeAsync<string>("SendStatusUpdate", message);
        }
    }
}
