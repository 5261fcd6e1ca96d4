/*
 * Returned to the client after a login attempt. It holds the token, the user identity and session,
 * and the URLs and data source the client needs next. The constructor makes an unfilled response
 * read as a failure.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Sistema
{
    public class LoginResponse : EntityProxyBase
    {
        /// <summary>
        /// The defaults are an empty token, Guid.Empty as the user and an HttpResponseMessage with
        /// status 401 Unauthorized. Only code that sets these explicitly turns the response into a
        /// success.
        /// </summary>
        public LoginResponse()
        {
            Token = "";
            UserId = Guid.Empty;
            Message = new System.Net.Http.HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.Unauthorized};
        }

        public bool AllowSecondaryAuth { get; set; }

        public String AtivacaoId { get; set; }

        public String DashboardUrl { get; set; }

        public String DataSource { get; set; }

        public String DbName { get; set; }

        public String DtkMode { get; set; }

        public bool ForceChangePwd { get; set; }

        public HttpResponseMessage Message { get; set; }

        public String MqUrl { get; set; }
        
        public String ReportServerUrl { get; set; }

        public String SessaoId { get; set; }

        public String SpedUrl { get; set; }

        /// <summary>
        /// Nullable, so null means no refresh interval was given.
        /// </summary>
        public int? TempoAtualizacaoDashboard { get; set; }

        public String TrusteeshipUrl { get; set; }

        public string Token { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public string UserPwd { get; set; }

        public String UserPwdHash { get; set; }
    }

    
}
