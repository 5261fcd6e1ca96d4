/*
 * Exposes two authorized GET actions for stock-adjustment data. Each reads its filter values from
 * request headers, passes them to the repository supplied by BaseController, and returns the
 * repository's result as a 200 response. Any exception thrown while reading headers or querying
 * the repository becomes a 500 response whose body holds the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Estoques;

namespace FenteDex.Controllers.Estoques
{
    public class EstoqueAjustesController : BaseController<AjusteEstoque, EstoqueAjustesRepository>
    {
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetAjusteEstoquesItens(ODataQueryOptions<AjusteEstoqueList> options)
        {
            try
            {
                // EmpresaId and Tipo come from request headers, not the URL, so the client must
                // set them on each call; both are read as strings and passed on without parsing.
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var tipo = Request.Headers.TryGetValue<string>("Tipo");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetAjusteEstoquesItens(empresaId, tipo));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataList(ODataQueryOptions<AjusteEstoqueList> options)
        {
            try
            {
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var auxiliar = Request.Headers.TryGetValue<string>("Auxiliar");

                // The client's OData options are forwarded together with the company and Auxiliar
                // header values.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ODataList(empresaId, options, auxiliar));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
