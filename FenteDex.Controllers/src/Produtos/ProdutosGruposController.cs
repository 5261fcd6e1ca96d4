/*
 * Serves product-group data for combos, dual lists, searches and OData lists through six
 * authorized GET actions. Each action reads its filters from request headers or OData query
 * options and calls one matching method on the repository supplied by BaseController. It then
 * returns that method's result with status 200. Every action has the same catch block, so any
 * exception becomes a 500 response carrying the exception message, including a header value that
 * fails to convert.
 */
using System;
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
    public class ProdutosGruposController : BaseController<GrupoProduto, ProdutosGruposRepository>
    {
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboList()
        {
            try
            {
                // This value is read as a nullable bool, unlike Venda below, so the repository can
                // receive null as a third state besides true and false.
                var exibirCombustivel = Request.Headers.TryGetValue<bool?>("ExibirCombustivel");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetProdutoGrupos(exibirCombustivel));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetGrupos()
        {
            try
            {
                var grupoId = Request.Headers.TryGetValue<string>("GrupoId");
                // Venda is a plain bool, so the repository gets only true or false here.
                var venda = Request.Headers.TryGetValue<bool>("Venda");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetGrupos(grupoId, venda));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetGruposDualList()
        {
            try
            {
                // Tipos is passed to the repository as one raw string, with no parsing in this
                // action.
                var tipos = Request.Headers.TryGetValue<string>("Tipos");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetGruposDualList(tipos));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetGruposOuSubgrupos()
        {
            try
            {
                var somenteSubgrupos = Request.Headers.TryGetValue<string>("SomenteSubGrupos");

                // Convert.ToBoolean turns a null string into false and accepts "true" or "false"
                // in any letter case. A value such as "1" or "yes" throws FormatException, which
                // the catch turns into a 500 response.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetGruposOuSubgrupos(Convert.ToBoolean(somenteSubgrupos)));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutoGrupoSearch(ODataQueryOptions<ProdutoGrupoList> options)
        {
            try
            {
                // This search uses only the client's OData options and reads no header filters.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetProdutoGrupoSearch(options));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataList(ODataQueryOptions<ProdutoGrupoList> options)
        {
            try
            {
                // Like the search above, this list depends only on the OData options; no company
                // or other header values are read here.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ODataList(options));
            }
            catch (Exception ex)
            {
                return Request
                    .CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
