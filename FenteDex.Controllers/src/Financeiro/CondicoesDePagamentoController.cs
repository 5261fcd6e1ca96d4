/*
 * Exposes authorized GET endpoints over a single repository: a code existence check, a name
 * existence check, a combo listing and an OData-queried list. Each action is a thin pass-through
 * that wraps the Repository member's return value in a 200 response. No EmpresaId header is read
 * here, so none of these calls passes a company scope to the repository. Any exception becomes a
 * 500 whose body holds only the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.Repository.Financeiro;

namespace FenteDex.Controllers.Financeiro
{
    public class CondicoesDePagamentoController : BaseController<CondicaoDePagamento, CondicoesDePagamentoRepository>
    {
        [Authorize]
        [HttpGet]
        public HttpResponseMessage CheckCodeExists(int codigo)
        {
            try
            {
                // The repository's answer is the body, so an absent code still yields 200 rather
                // than 404, and callers must inspect the body.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.CheckCodeExists(codigo));
            }
            catch (Exception eX)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, eX.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage CheckNameExists(string nome)
        {
            try
            {
                // The value of nome is forwarded without trimming or null checks, so the
                // repository alone decides how empty or null text is treated.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.CheckNameExists(nome));
            }
            catch (Exception eX)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, eX.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboCondicoesPagamento()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetComboCondicoesDePagamento());

            }
            catch (Exception eX)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, eX.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage ODataList(ODataQueryOptions<CondicaoDePagamentoList> options)
        {
            try
            {
                // The OData options are forwarded without being applied here, so filtering,
                // ordering and paging depend on Repository.ODataList.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ODataList(options));
            }
            catch (Exception eX)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, eX.Message);
            }
        }
    }
}
