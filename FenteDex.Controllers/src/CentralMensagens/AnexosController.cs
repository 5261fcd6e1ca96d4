/*
 * Web API actions that look up an attachment by an "Id" request header and return either its
 * filename or its data, passing each lookup to the inherited Repository. Both actions follow the
 * same steps: read the header, throw when it is empty, and turn any exception into a 500 response
 * carrying the full exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Sistema;

namespace FenteDex.Controllers.CentralMensagens
{
    public class AnexosController : BaseController<Anexo, AnexoRepository>
    {
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetAttachFilenameById()
        {
            try
            {
                // The Id is read from a request header, not from the query string or route.
                string Id = Request.Headers.TryGetValue<string>("Id");

                // This rejection is caught below, so a missing Id is answered with 500, not 400.
                if (string.IsNullOrEmpty(Id))
                    throw new Exception("Parâmetros inválidos!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetAnexoFilenameById(Id));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetDadosAnexo()
        {
            try
            {
                string Id = Request.Headers.TryGetValue<string>("Id");

                // Same check as above; a missing or empty header ends as a 500 error response.
                if (string.IsNullOrEmpty(Id))
                    throw new Exception("Parâmetros inválidos!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDadosAnexo(Id));
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e.FullMessageException());
            }
        }
    }
}
