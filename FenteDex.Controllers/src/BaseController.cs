/*
 * Adds to ControllerBase an authorized GET action that reads a controller name and a record id
 * from headers. It answers 200 with an empty string when both are present, and otherwise a 500
 * that carries a fixed reason phrase and no body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Controllers
{
    /// <summary>
    /// TEntity must derive from EntityBase, and TRepository must implement IRepositoryBase for that
    /// entity and have a parameterless constructor.
    /// </summary>
    public abstract class BaseController<TEntity, TRepository> : ControllerBase<TEntity, TRepository>
        where TEntity : EntityBase
        where TRepository : IRepositoryBase<TEntity>, new()
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage VerificarUtilizacaoRegistro()
        {
            try
            {
                string controller = Request.Headers.TryGetValue<string>("Controller");
                string id = Request.Headers.TryGetValue<string>("RegistroId");

                if (string.IsNullOrEmpty(controller) || string.IsNullOrEmpty(id))
                    throw new Exception("É necessário informar os parâmetros de 'CONTROLLER' e 'REGISTRO ID'!");   

                return Request.CreateResponse(HttpStatusCode.OK, "");
            }
            catch(Exception)
            {
                // The exception's own text is dropped, so every failure, including missing
                // headers, reports only this phrase.
                return new HttpResponseMessage() { ReasonPhrase = "Erro ao tentar verificar utilização do módulo por outro usuário. Consulte o log para mais informações!", StatusCode= HttpStatusCode.InternalServerError };
            }
            
        }

    }
}
