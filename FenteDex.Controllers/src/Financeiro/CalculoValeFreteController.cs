/*
 * Serves two authorized GET endpoints that read a company id from the EmpresaId request header and
 * pass it to the Repository member, together with either a record id or OData query options. The
 * repository's result becomes the body of a 200 response. Any exception thrown along the way,
 * including the one for a missing company, becomes a 500 carrying only the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.Library.BaseObjects;
using static FenteDex.Library.Extensions.HttpRequestMessageExtensions;

namespace FenteDex.Controllers.Financeiro
{
    public class CalculoValeFreteController : BaseController<CalculoValeFrete, Repository.Financeiro.CalculoValeFreteRepository>
    {
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetPreCalculosValesFreteSearchById(int id)
        {
            try
            {
                // The header is read as a Guid, and that value is the company scope handed to the
                // repository below.
                var emp = Request.Headers.TryGetValue<Guid>("EmpresaId");

                if (string.IsNullOrEmpty(emp.ToString()))
                    throw new Exception("Empresa não informada!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetPreCalculosValesFreteSearchById(emp, id));
            }
            catch (Exception exc)
            {
                // The client sees only the message text, with status 500 for every failure,
                // including the missing-company case.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, exc.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetPreCalculosValesFreteSearchList(ODataQueryOptions<PreCalculoValeFreteList> options)
        {
            try
            {
                var emp = Request.Headers.TryGetValue<Guid>("EmpresaId");

                if (string.IsNullOrEmpty(emp.ToString()))
                    throw new Exception("Empresa não informada!");

                // The argument order is the reverse of the by-id call: options come first and the
                // company second.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetPreCalculosValesFreteSearch(options, emp));
            }
            catch (Exception exc)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, exc.Message);
            }
        }
    }
}
