using System;
using NLog;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.Extensions;
#if NETFRAMEWORK
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using ActionResponse = System.Net.Http.HttpResponseMessage;
#else
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ActionResponse = Microsoft.AspNetCore.Mvc.ActionResult;
#endif

namespace FenteDex.EFLibrary.Infrastructure.Controller
{
    /// <summary>
    /// Base dos controllers: o repositório (liberado com o controller), o log e os dados do cliente
    /// da requisição. Web API 2 no .NET Framework, ASP.NET Core no .NET.
    /// </summary>
    public abstract class ControllerCommom<TRepository> :
#if NETFRAMEWORK
        ApiController
#else
        Microsoft.AspNetCore.Mvc.ControllerBase, IDisposable
#endif
        where TRepository : IRepository, new()
    {
        private Logger _logger;

#if NETFRAMEWORK
        protected ControllerCommom()
        {
            Repository = new TRepository();
        }

        /// <summary>
        /// IP do cliente da requisição.
        /// </summary>
        public string ClientIp => Request.Properties.TryGetValue("MS_HttpContext", out object context) ? ((HttpContextBase)context).Request.UserHostAddress : null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Repository?.Dispose();
            base.Dispose(disposing);
        }

        protected ActionResponse Resposta(object value) => Request.CreateResponse(HttpStatusCode.OK, value);

        protected ActionResponse RespostaErro(Exception ex) => Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.FullMessageException());
#else
        private readonly IHttpContextAccessor _httpContextAccessor;

        protected ControllerCommom(IHttpContextAccessor httpContextAccessor, TRepository repository)
        {
            _httpContextAccessor = httpContextAccessor;
            Repository = repository;
        }

        /// <summary>
        /// IP do cliente da requisição.
        /// </summary>
        public string ClientIp => _httpContextAccessor.HttpContext?.Connection.RemoteIpAddress?.ToString();

        public void Dispose() => Repository?.Dispose();

        protected ActionResponse Resposta(object value) => Ok(value);

        protected ActionResponse RespostaErro(Exception ex) => StatusCode(500, ex.FullMessageException());
#endif

        public TRepository Repository { get; }

        protected Logger Logger => _logger ?? (_logger = LogManager.GetLogger(GetType().FullName));

        public string GetClientIp => ClientIp;

        /// <summary>
        /// Sessão do cliente, informada no header SessionId.
        /// </summary>
        public string GetSessionId => Request.Headers.TryGetValue<string>("SessionId");

        /// <summary>
        /// Empresa da requisição, informada no header EmpresaId.
        /// </summary>
        public Guid GetEmpresaId => Request.Headers.TryGetValue<Guid>("EmpresaId");

        /// <summary>
        /// Usuário do token da requisição.
        /// </summary>
        public string GetUser => User?.Identity?.Name;
    }
}
