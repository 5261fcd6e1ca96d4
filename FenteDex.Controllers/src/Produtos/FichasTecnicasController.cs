/*
 * Serves authorized technical-sheet queries over FichasTecnicasRepository. The product or company
 * context comes from request headers, and ids come from the route or query. Results return as 200
 * responses, and any exception, including a missing header, returns as a 500 with its message.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;

namespace FenteDex.Controllers.Produtos
{
    public class FichasTecnicasController : BaseController<FichaTecnica, FichasTecnicasRepository>
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetComboList()
        {
            try
            {
                // GetValues throws when ProdutoId is absent, which gives a 500. A non-numeric
                // value leaves produtoId at 0, so "abc" queries product 0.
                int.TryParse(Request.Headers.GetValues("ProdutoId").FirstOrDefault(), out int produtoId);
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetFichasTecnicas(produtoId));
            }
            catch(Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetFichaById(int id)
        {
            try
            {
                // Here a missing EmpresaId throws from GetValues with the framework's message.
                // When the header repeats, only its first value is used.
                string empresaId = Request.Headers.GetValues("EmpresaId").FirstOrDefault();
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetFichaById(empresaId, id));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetInsumosDisponiveis(int fichaid)
        {
            try
            {
                // TryGetValues turns a missing header into a readable message instead of the
                // framework exception that GetValues throws.
                if (!Request.Headers.TryGetValues("EmpresaId", out var empresaIds))
                    throw new Exception("É necessário selecionar a empresa ativa!");
                string empresaId = empresaIds.FirstOrDefault();

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetInsumosDisponveis(empresaId, fichaid));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage ODataList(ODataQueryOptions<FichaTecnicaList> options)
        {
            try
            {
                // The options are bound from the query string and passed unchanged to the
                // repository.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.ODataList(options));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
