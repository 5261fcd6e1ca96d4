/*
 * Exposes authorized fiscal classification endpoints over ClassificacoesFiscaisRepository, which
 * comes through BaseController along with its usage-check action. Each action reads its inputs
 * from request headers, hands them to the repository and wraps the result in a 200 response. Any
 * exception becomes a 500 error response that carries the message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;

namespace FenteDex.Controllers.Produtos
{
    public class ClassificacoesFiscaisController : BaseController<ClassificacaoFiscal, ClassificacoesFiscaisRepository>
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetAliquotasEmpresa()
        {
            try
            {
                // EmpresaId is not checked here, so an absent or empty value reaches the
                // repository as it was read.
                string empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetAliquotasEmpresa(empresaId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetClassificacoesFiscais()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetGruposFiscais());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpPost]
        [Authorize]
        public HttpResponseMessage RecalculoDeTributos()
        {
            try
            {
                // The headers are read in a different order from the repository parameters; the
                // call below passes empresa, classification, tipo, tributacao, then the start and
                // end dates.
                long classificacaoId = Request.Headers.TryGetValue<long>("ClassificacaoId");
                string empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                DateTime dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
                DateTime dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
                string tributacao = Request.Headers.TryGetValue<string>("Tributacao");
                string tipo = Request.Headers.TryGetValue<string>("Tipo");

                // Only the company is required; the other headers pass through as they were read.
                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.RecalculoTributos(empresaId, classificacaoId, tipo, tributacao, dataInicial, dataFinal));
            }
            catch (Exception ex)
            {
                // Unlike the other actions, this one builds the error text with
                // FullMessageException rather than ex.Message.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.FullMessageException());
            }
        }


        [HttpGet]
        [Authorize]
        public virtual HttpResponseMessage ODataList(ODataQueryOptions<GrupoFiscalList> options)
        {
            try
            {
                // The IsCombustivel header flag goes to the repository together with the OData
                // options. The action is virtual, so a derived controller can replace it.
                bool isCombustivel = Request.Headers.TryGetValue<bool>("IsCombustivel");
                var odata = this.Repository.ODataList(options, isCombustivel);
                return Request.CreateResponse(HttpStatusCode.OK, odata);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
