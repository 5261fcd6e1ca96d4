/*
 * Exposes product operations over HTTP as Web API actions that read their inputs mostly from
 * request headers, check a few required values and hand everything else to the repository reached
 * through the inherited Repository property. A successful call returns 200 with whatever the
 * repository method returned as the body. Every action wraps its work in a try/catch that turns
 * any exception into a 500 response carrying only the exception message. That includes the
 * validation failures each action raises itself, so a client sees a missing company header and a
 * repository failure with the same status code, told apart only by the message text. The class
 * declares no fields of its own, so the actions depend on each other only through the shared
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;

namespace FenteDex.Controllers.Produtos
{
    /// <summary>
    /// Specialises the generic base controller for the Produto entity backed by ProdutosRepository.
    /// The Repository property used by every action comes from that base, and Delete replaces the
    /// base class's version.
    /// </summary>
    public class ProdutosController : BaseController<Produto, ProdutosRepository>
    {
        /// <summary>
        /// Overrides the base delete so the removal is scoped to the company named in the EmpresaId
        /// header as well as to the product id.
        /// </summary>
        public override HttpResponseMessage Delete(string id)
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                // The id arrives as a string and is parsed before the company check runs. A
                // non-numeric value such as "abc", or one beyond the long range, throws here, so
                // the client gets the parse error message as a 500 even when EmpresaId is also
                // missing.
                var produtoIdLong = long.Parse(id);

                // An EmpresaId header that reads as Guid.Empty counts as not supplied. In that
                // case the repository is never called.
                if (empresaId == Guid.Empty)
                    throw new Exception("ID da Empresa não informado!");

                // The repository's delete result, not a fixed flag, becomes the response body.
                return this.Request.CreateResponse(HttpStatusCode.OK, Repository.Delete(produtoIdLong, empresaId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Takes the whole cost and price adjustment from the request body and reads no headers.
        /// Whatever checks apply to the adjustment happen inside the repository call.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage AjusteCustoPreco([FromBody] ProdutoAjusteCustoPreco ajuste)
        {
            try
            {
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.AjusteCustoPreco(ajuste));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Applies a batch of edited product list rows from a source company to one or more
        /// destination companies. The kind of change is chosen by the TipoAlteracao header.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage AplicarAlteracaoEmMassa([FromBody] List<ProdutoList> produtos)
        {
            try
            {
                // All destination companies travel in a single header string, which is passed on
                // unparsed. How the ids inside it are separated is up to the repository.
                var empresasDestino = this.Request.Headers.TryGetValue<string>("EmpresasDestinoIds");
                var empresaorigem = this.Request.Headers.TryGetValue<string>("EmpresaOrigemId");
                // TipoAlteracao is read as an int and is not range-checked here, so any value that
                // converts reaches the repository.
                var tipoalteracao = this.Request.Headers.TryGetValue<int>("TipoAlteracao");

                // Both company headers are required, but the type of change and the product list
                // itself are not validated before the call.
                if (string.IsNullOrEmpty(empresasDestino) || string.IsNullOrEmpty(empresaorigem))
                    throw new Exception("É necessário informar a empresa!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.AplicarAlteracaoEmMassa(produtos, empresasDestino, empresaorigem, tipoalteracao));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Checks a product by its code in one of two modes, depending on whether a company was
        /// supplied.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage CheckProdutoByCodigo()
        {
            try
            {
                var codigo = this.Request.Headers.TryGetValue<string>("Codigo");
                var empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var quantidade = this.Request.Headers.TryGetValue<decimal>("Quantidade");
                var tipooperacao = this.Request.Headers.TryGetValue<string>("TipoOperacao");
                var throwexception = this.Request.Headers.TryGetValue<bool>("ThrowException");

                // With no EmpresaId, the two-argument overload runs and ThrowException is honoured
                // while Quantidade and TipoOperacao are ignored. With a company, for example
                // EmpresaId set and Quantidade 2.5, the four-argument overload gets the company,
                // code, operation type and quantity, and ThrowException is ignored.
                var produto = string.IsNullOrEmpty(empresaid) ? this.Repository.CheckProdutoByCodigo(codigo, throwexception) : this.Repository.CheckProdutoByCodigo(empresaid, codigo, tipooperacao, quantidade);
                return this.Request.CreateResponse(HttpStatusCode.OK, produto);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Passes the code and company straight to the repository without checking either header.
        /// An empty or missing value is left for the repository to handle.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage CheckProdutoDesativado()
        {
            try
            {
                var codigo = this.Request.Headers.TryGetValue<string>("Codigo");
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.CheckProdutoDesativado(codigo, empresaId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Answers whether a GTIN value already exists. The key and value to test come from the
        /// base controller helper GetCheckValueExistsInfo, not from headers read here.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage CheckValueExistsGtim()
        {
            try
            {
                var valueData = this.GetCheckValueExistsInfo();
                // The pair's Key and Value become the two arguments of the generic existence
                // check, typed by GTIN so the lookup targets that entity.
                var checkValueExists = this.Repository.CheckValueExists<GTIN>(valueData.Key, valueData.Value);

                return this.Request.CreateResponse(HttpStatusCode.OK, checkValueExists);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Triggers a cost correction from the date in the Data header. Neither header is
        /// validated, so an empty EmpresaId still reaches the repository.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage CorrecaoCustos()
        {
            try
            {
                var data = this.Request.Headers.TryGetValue<DateTime>("Data");
                var empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId");
                // TodasEmpresas is a boolean flag passed alongside the single company id. How the
                // two combine is decided by the repository.
                var todasempresas = this.Request.Headers.TryGetValue<bool>("TodasEmpresas");
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.CorrecaoCustos(empresaid, data, todasempresas));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the scale-load information for the active company and refuses to run without
        /// one.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCargaBalancaInfo()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");

                if(string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetCargaBalancaInfo(empresa));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Builds a product combo for the fuel screen through the same repository method as
        /// GetComboProduto, but with different fixed arguments.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboCombustivel()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var grupoid = this.Request.Headers.TryGetValue<string>("GrupoId");
                // Carries the id of the product currently selected in stock, which GetComboProduto
                // always sends as an empty string.
                var idprodutoSelecionadoEstoque = this.Request.Headers.TryGetValue<string>("IdProdutoSelecionadoEstoque");
                var iscombustivel = this.Request.Headers.TryGetValue<bool>("IsCombustivel");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // The purge list is fixed to an empty string here, so no ids are excluded, while
                // IsCombustivel and the selected stock product come from the headers.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetComboProduto(empresa, grupoid, iscombustivel, idprodutoSelecionadoEstoque, ""));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Builds the general product combo for the active company, optionally filtered by group
        /// and with some ids removed.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboProduto()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var purgeIds = this.Request.Headers.TryGetValue<string>("PurgeIds");
                var grupo = this.Request.Headers.TryGetValue<string>("GrupoId");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // This is the mirror image of GetComboCombustivel: the fuel flag is fixed to false
                // and the selected stock product to an empty string, while PurgeIds comes from the
                // header and is passed on unparsed.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetComboProduto(empresa, grupo, false, "", purgeIds));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists the GTINs of a single product. Both flags are optional filters that are passed
        /// through as read.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboProdutoGTINs()
        {
            try
            {
                var produtoId = this.Request.Headers.TryGetValue<int>("ProdutoId");
                var quantidadeMaiorqueUm = this.Request.Headers.TryGetValue<bool>("QuantidadeMaiorqueUm");
                var somenteGTINSemPreco = this.Request.Headers.TryGetValue<bool>("SomenteGTINSemPreco");


                // Only positive ids pass, so 0 and -5 are both rejected before any repository
                // work.
                if (produtoId <= 0)
                    throw new Exception("Código identificador de produto inválido!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetComboProdutoGTINs(produtoId, quantidadeMaiorqueUm, somenteGTINSemPreco));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the current cost of one product in one company. The two checks run in order, so
        /// with both headers missing the client sees the company message first.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetCustoAtual()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var produtoId = this.Request.Headers.TryGetValue<int>("ProdutoId");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // A product id of 0 or below is treated as no product.
                if (produtoId <= 0)
                    throw new Exception("É necessário informar um produto válido!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetCustoAtual(empresa, produtoId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists the products held in one stock. The OData options are forwarded to the repository
        /// rather than applied in this action.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetEstoqueProdutos(ODataQueryOptions<ProdutoEstoqueList> options)
        {
            try
            {
                var estoqueid = this.Request.Headers.TryGetValue<Guid>("EstoqueId");

                // EstoqueId is read as a Guid, and Guid.Empty means no source stock was chosen.
                if (estoqueid == Guid.Empty)
                    throw new Exception("É necessário selecionar o estoque de origem!");

                var produtosestoque = this.Repository.GetEstoqueProdutos(estoqueid, options);
                return this.Request.CreateResponse(HttpStatusCode.OK, produtosestoque);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Unlike most actions here, the group id is bound by Web API from the request URI rather
        /// than from a header, and it is passed on without any range check.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetInsumosList(int grupoid)
        {
            try
            {
                var produtos = this.Repository.GetInsumosList(grupoid);
                return this.Request.CreateResponse(HttpStatusCode.OK, produtos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }


        /// <summary>
        /// Returns the brands with no company filter, using the parameterless repository overload,
        /// unlike GetMarcasEmpresa below.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetMarcas()
        {
            try
            {
                var marcas = this.Repository.GetMarcas();
                return this.Request.CreateResponse(HttpStatusCode.OK, marcas);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the brands for one company through the overload of GetMarcas that takes a
        /// company id, and requires that id to be present.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetMarcasEmpresa()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                var marcasempresa = this.Repository.GetMarcas(empresa);
                return this.Request.CreateResponse(HttpStatusCode.OK, marcasempresa);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists the products of a group for a company, optionally narrowed by a description.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosByGrupo()
        {
            try
            {
                // Descricao is optional and passed through as read, including when it is empty.
                string descricao = this.Request.Headers.TryGetValue<string>("Descricao");
                Guid empresaid = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                var grupoid = this.Request.Headers.TryGetValue<int>("GrupoId");

                // The company must be present as a non-empty Guid, while GrupoId is not checked,
                // so 0 reaches the repository unchanged.
                if (empresaid == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutosByGrupo(empresaid, grupoid, descricao));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Looks a product up by code alone. No company header is read, so the lookup is not scoped
        /// to one.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutoDataByCodigo()
        {
            try
            {
                var codigo = this.Request.Headers.TryGetValue<string>("Codigo");
                
                if (string.IsNullOrEmpty(codigo))
                    throw new Exception("É necessário informar o código!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutoDataByCodigo(codigo));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The product type comes from the URI and defaults to TipoProduto.None when the client
        /// omits it. The repository decides what None selects.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosListByType(TipoProduto tipo = TipoProduto.None)
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // Uses the two-argument overload of GetProdutosList, as opposed to the
                // five-argument one in GetProdutosList below.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutosList(empresa, tipo));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Feeds a dual-list picker for the active company. Grupos and Tipos are raw header strings
        /// that the repository interprets.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosDualList()
        {
            try
            {
                var empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var grupos = this.Request.Headers.TryGetValue<string>("Grupos");
                var tipos = this.Request.Headers.TryGetValue<string>("Tipos");


                if (string.IsNullOrEmpty(empresaid))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutosDualList(empresaid, grupos, tipos));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists products for the active company, filtered by group, search text, sale flag and
        /// product type.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosList()
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var grupoid = this.Request.Headers.TryGetValue<int>("GrupoId");
                var searchValue = this.Request.Headers.TryGetValue<string>("SearchValue");
                // TipoProdutoId is read as an int here, whereas GetProdutosSearch reads the same
                // header as a string.
                var tipoproduto = this.Request.Headers.TryGetValue<int>("TipoProdutoId");
                var venda = this.Request.Headers.TryGetValue<bool>("Venda");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // The arguments are not sent in the order they were read: the sale flag goes
                // before the product type.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutosList(empresa, grupoid, searchValue, venda, tipoproduto));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Runs an OData-paged product search. Group, type and free-text filters arrive as strings
        /// in headers.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosSearch(ODataQueryOptions<ProdutoList> options)
        {
            try
            {
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var grupo = this.Request.Headers.TryGetValue<string>("ProdutoGrupoId");
                var query = this.Request.Headers.TryGetValue<string>("QueryFilter");
                var tipoproduto = this.Request.Headers.TryGetValue<string>("TipoProdutoId");
                var venda = this.Request.Headers.TryGetValue<bool>("Venda");

                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                // The options, sale flag, group, type and query are passed in the repository's
                // order, not the order they were read above. Any reordering must follow the
                // repository signature.
                var produtos = this.Repository.GetProdutosSearch(empresa, options, venda, grupo, tipoproduto, query);
                return this.Request.CreateResponse(HttpStatusCode.OK, produtos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Gathers every header the product search-data lookup may need into a single
        /// ProdutoSearchParams object, then calls the repository once with it.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutoSearchData()
        {
            try
            {
                // Some headers map to properties with different names: Codigo becomes
                // ProdutoCodigo, Id becomes ProdutoId and TipoProdutoId becomes TipoId.
                // DataMovimento, ProdutoId and TipoId are read as nullable types, while Quantidade
                // is a plain decimal.
                var searchParams = new ProdutoSearchParams()
                {
                    BloquearVendaSemEstoque = Request.Headers.TryGetValue<bool>("BloquearVendaSemEstoque"),
                    DataMovimento = Request.Headers.TryGetValue<DateTime?>("DataMovimento"),
                    Empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId"),
                    EstoqueId = this.Request.Headers.TryGetValue<string>("EstoqueId"),
                    OrigemId = this.Request.Headers.TryGetValue<string>("OrigemId"),
                    ProdutoCodigo = this.Request.Headers.TryGetValue<string>("Codigo"),
                    ProdutoId = this.Request.Headers.TryGetValue<int?>("Id"),
                    Quantidade = this.Request.Headers.TryGetValue<decimal>("Quantidade"),
                    Readonly = this.Request.Headers.TryGetValue<bool>("Readonly"),
                    TipoOperacao = this.Request.Headers.TryGetValue<string>("TipoOperacao"),
                    TipoId = this.Request.Headers.TryGetValue<int?>("TipoProdutoId"),
                    TransacaoId = this.Request.Headers.TryGetValue<string>("TransacaoId"),
                    UnidadeMedidaXml = this.Request.Headers.TryGetValue<string>("UnidadeMedidaXml")
                };

                // The whole object is built before validation, and only the company id is
                // required. Every other property may reach the repository in whatever state the
                // header read left it.
                if (string.IsNullOrEmpty(searchParams.Empresaid))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutoSearchData(searchParams));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetProdutosSemRelacionamentoComEmpresa()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var todosProdutos = this.Request.Headers.TryGetValue<bool>("TodosProdutos");

                if (string.IsNullOrEmpty(empresaId))
                    throw new Exception("É necessário informar a empresa!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetProdutosSemRelacionamentoComEmpresa(empresaId, todosProdutos));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Both arguments are bound from the request URI and go unchecked to the repository, which
        /// works out the conversion factor between the product and the given purchase unit.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetFatorEquivalencia(int idproduto, string unidadecompra)
        {
            try
            {
                var fatorequivalencia = this.Repository.GetFatorEquivalencia(idproduto, unidadecompra);
                return this.Request.CreateResponse(HttpStatusCode.OK, fatorequivalencia);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Asks the repository for the next product code. Each request makes its own call, and this
        /// action does nothing to reserve the returned code.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetNextCode()
        {
            try
            {
                var codigo = this.Repository.GetNextCode();
                return this.Request.CreateResponse(HttpStatusCode.OK, codigo);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the product types, with the Combustivel header acting as a fuel filter flag.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetTiposProduto()
        {
            try
            {
                var combustivel = this.Request.Headers.TryGetValue<bool>("Combustivel");
                var tipos = this.Repository.GetTiposProduto(combustivel);

                return this.Request.CreateResponse(HttpStatusCode.OK, tipos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The number of products to return comes from the URI and falls back to 10 when absent. It
        /// is passed on without bounds checks.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetTopProdutos(int top = 10)
        {
            try
            {
                Guid empresaAtivaId = this.Request.Headers.TryGetValue<Guid>("EmpresaId");
                bool exibirCombustivel = this.Request.Headers.TryGetValue<bool>("ExibirCombustivel");

                // The company must be a non-empty Guid, while ExibirCombustivel defaults to
                // whatever the header read yields.
                if (empresaAtivaId == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");

                var topProdutos = this.Repository.GetTopProdutos(empresaAtivaId, top, exibirCombustivel);
                return Request.CreateResponse(HttpStatusCode.OK, topProdutos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the custom value for one product and one entity. EmpresaId is read but not
        /// required.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetValorPersonalizado()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");

                var entidadeId = this.Request.Headers.TryGetValue<string>("EntidadeId");

                var produtoId = this.Request.Headers.TryGetValue<int>("ProdutoId");

                if (string.IsNullOrEmpty(entidadeId))
                    throw new Exception("É necessário informar a entidade!");

                // Only zero is rejected here, so any other product id, negative included, reaches
                // the repository.
                if (produtoId == 0)
                    throw new Exception("É necessário informar o produto!");

                // The argument order here is company, entity, product, which differs from the
                // plural action below.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetValorPersonalizado(empresaId, entidadeId, produtoId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the custom values for an entity. Unlike the singular action, the product id is
        /// not checked, so 0 is forwarded as is.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetValoresPersonalizados()
        {
            try
            {
                var empresaId = this.Request.Headers.TryGetValue<string>("EmpresaId");

                var entidadeId = this.Request.Headers.TryGetValue<string>("EntidadeId");

                var produtoId = this.Request.Headers.TryGetValue<int>("ProdutoId");

                if (string.IsNullOrEmpty(entidadeId))
                    throw new Exception("É necessário informar a entidade!");

                // Entity comes before company in this call, the reverse of GetValorPersonalizado.
                // Keep this order in line with the repository signature.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetValoresPersonalizados(entidadeId, empresaId, produtoId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Serves the OData product list for the active company. The optional Auxiliar header is
        /// forwarded alongside the query options.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataList(ODataQueryOptions<ProdutoList> options)
        {
            try
            {
                var auxiliar = this.Request.Headers.TryGetValue<string>("Auxiliar");
                var empresa = this.Request.Headers.TryGetValue<string>("EmpresaId");
                
                if (string.IsNullOrEmpty(empresa))
                    throw new Exception("É necessário selecionar a empresa ativa!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.ODataList(empresa, options, auxiliar));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }          
        }

        /// <summary>
        /// Serves the OData list of products for label printing. Neither header is validated, so 0
        /// is forwarded when a value is missing or reads as zero.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataProdutosEtiquetaList(ODataQueryOptions<ProdutoEtiquetaList> options)
        {
            try
            {
                int grupoId = this.Request.Headers.TryGetValue<int>("GrupoId");
                int impressaoId = this.Request.Headers.TryGetValue<int>("ImpressaoId");                
                // The impression id goes before the group id, the reverse of the order they were
                // read.
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.ODataProdutosEtiquetaList(impressaoId, grupoId, options));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Runs a free search by criterion for a company. Neither header is checked, so an empty
        /// criterion or company goes straight to the repository.
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage Pesquisa()
        {
            try
            {
                var criterio = this.Request.Headers.TryGetValue<string>("Criterio");
                var empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.Pesquisa(empresaid, criterio));

            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }


        /// <summary>
        /// A POST that takes no body: the product and company come from headers and are passed to
        /// the repository unvalidated.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage RestoreProduto()
        {
            try
            {
                var empresaid = this.Request.Headers.TryGetValue<string>("EmpresaId");
                var produtoId = this.Request.Headers.TryGetValue<int>("ProdutoId");

                // Product id comes before company id in this call, the reverse of the order they
                // are read.
                return this.Request.CreateResponse(HttpStatusCode.OK, this.Repository.RestoreProduto(produtoId, empresaid));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        
        /// <summary>
        /// Saves the unit conversion posted in the body exactly as bound, and returns the
        /// repository's result as the response body.
        /// </summary>
        [Authorize]
        [HttpPost]
        public HttpResponseMessage SaveUnidadeConversao([FromBody] UnidadeConversao unidadeconversao)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.SaveUnidadeConversao(unidadeconversao));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
