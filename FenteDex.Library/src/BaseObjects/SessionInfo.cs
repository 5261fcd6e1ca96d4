using Microsoft.AspNetCore.SignalR.Client;
#if NETFRAMEWORK
using System.Web;
#endif
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects
{
    public class SessionInfo : ISessionInfo
    {
        #region Fields

        private string _sessionId;
        private HubConnection _hubConnection;

        #endregion

        #region Constructors

        public SessionInfo(AppConfig config)
        {
            AppConfig = config;
        }

        #endregion

        #region Set Methods

        public void SetHubConnection(HubConnection connection)
        {
            _hubConnection = connection;
        }

        public void SetSessionId(string value)
        {
            _sessionId = value;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// CnnStrName and Host both read AppConfig.Tenant.Id and throw if AppConfig or Tenant is
        /// null.
        /// </summary>
        public AppConfig AppConfig { get; set; }

        /// <summary>
        /// Tenant
        /// </summary>
        public string CnnStrName => AppConfig.Tenant.Id;

        /// <summary>
        /// Tenant
        /// </summary>
        public string Host => AppConfig.Tenant.Id;

        /// <summary>
        /// HubConnection da sessão ativa
        /// </summary>
        public HubConnection HubConnection => _hubConnection;

        public string Token
        {
            get
            {
                // Null outside a web request, or when the header is missing or blank.
#if NETFRAMEWORK
                var tk = HttpContext.Current?.Request.Headers["Authorization"];
#else
                string tk = null;
#endif
                if (string.IsNullOrWhiteSpace(tk))
                    return null;

                // Strips a case-insensitive "Bearer " prefix of seven characters; any other value
                // is returned whole.
                return tk.StartsWith("Bearer ", System.StringComparison.OrdinalIgnoreCase)
                    ? tk.Substring(7)
                    : tk;
            }
        }

        public string SessionId
        {
            get
            {
                // Read lazily from the SessionId header and cached; while it stays empty, each
                // read tries the header again.
#if NETFRAMEWORK
                if (string.IsNullOrEmpty(_sessionId))
                    SetSessionId(HttpContext.Current?.Request.Headers["SessionId"]);
#endif
                return _sessionId;
            }
        }

        #endregion
    }
}
