/*
 * Exposes user-related HTTP endpoints that pass request data to UsuariosRepository, reached
 * through the Repository member of BaseController. Every action wraps one repository call in
 * try/catch, returning 200 with the result or 500 on any exception. Some actions read their inputs
 * from request headers instead of the body. All but the first action require authorization.
 */
using System;

using System.Linq;
using System.Web.Http;
using System.Net;
using System.Net.Http;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.Proxy;
using FenteDex.Library.Extensions;
using FenteDex.Library.Otp;
using FenteDex.Repository.Seguranca;
using FenteDex.BaseModels.Seguranca.Lists;

namespace FenteDex.Controllers.Seguranca
{
    public class UsuariosController: BaseController<Usuario, UsuariosRepository>
    {
       
        /// <summary>
        /// Open to anonymous callers; the company comes from the EmpresaId header, and the user
        /// from the body.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        public HttpResponseMessage CadastrarUsuarioConfiguracaoSistemaAnonymous([FromBody] Usuario usuario)
        {
            try
            {
                var empresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                // An empty Guid is rejected by throwing, which the catch below turns into a 500
                // rather than a 400.
                if (empresaId == Guid.Empty) throw new Exception("ID da empresa não informada!");
                return Request.CreateResponse(HttpStatusCode.OK, (object)Repository.AddOrUpdateConfiguracaoSistema(usuario, empresaId));
            }
            catch (Exception e)
            {
                // Passes the whole exception to the error response, while the check and list
                // actions pass only its message text.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// Returns true when any user already has this exact Login, for example before creating a
        /// user.
        /// </summary>
        [Authorize]
        [HttpGet]
        public virtual HttpResponseMessage CheckNameExist(string nome )
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.Any(e => e.Login == nome));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }
        /// <summary>
        /// Overload that ignores the record with the given id, so a user being edited does not
        /// clash with its own login: with user X holding login "ana", CheckNameExist("ana", X) is
        /// false.
        /// </summary>
        [Authorize]
        [HttpGet]
        public virtual HttpResponseMessage CheckNameExist(string nome, Guid id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.Any(e => e.Login == nome && e.Id != id));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public virtual HttpResponseMessage GetUsuariosChat()
        {
            try
            {
                // The logged-in user's id is taken from the UsuarioLogadoId header as a string and
                // passed on unchanged.
                var usuarioId = Request.Headers.TryGetValue<String>("UsuarioLogadoId");
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetUsuariosChat(usuarioId));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public virtual HttpResponseMessage GetUsuariosTwoFactor()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetUsuariosTwoFactor());
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }

        [Authorize]
        [HttpPost]
        public HttpResponseMessage SaveRecursosAtivos([FromBody] RecursosAtivos recursosAtivos)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.SaveRecursosAtivos(recursosAtivos));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// Takes no body; company, resources and user all arrive as string headers.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage SaveRecursosFavoritos()
        {
            try
            {
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var recursos = Request.Headers.TryGetValue<string>("Recursos");
                var usuarioId = Request.Headers.TryGetValue<string>("UsuarioId");
                Repository.SaveRecursosFavoritos(empresaId, recursos, usuarioId);
                // Returns true once the repository call finishes without throwing; the repository
                // result itself is not sent back.
                return Request.CreateResponse(HttpStatusCode.OK, true);
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// Sends the posted Usuario to the repository and returns whatever it returns.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage SetConfiguracoesDashboard([FromBody] Usuario usuario)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.SetConfiguracoesDashboard(usuario));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

    }
}
