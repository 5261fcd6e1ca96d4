/*
 * Serves two GET endpoints that return values read from UpdateRepository. AllowAnonymous lifts the
 * Authorize requirement inherited from CommomController, so both can be called without
 * authentication.
 */
using FenteDex.Repository.Sistema;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace FenteDex.Controllers.Sistema
{
    [RoutePrefix("api/update")]
    public class UpdateController : CommomController<UpdateRepository>
    {
        /// <summary>
        /// Unlike MobileController, the catch blocks do not log; the exception message only goes
        /// back with status 500.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public HttpResponseMessage GetIdHolding()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.Holding());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public HttpResponseMessage GetUrlMQ()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.UrlMQ());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
