/*
 * Exposes lookup, search and validation endpoints over a shared repository of auxiliary reference
 * data. The data covers cheque return reasons, banks, postal codes, CEST, CFOP, CST, tax
 * classifications, NCM, states, cities, financial documents, series and TEF networks. Each action
 * reads its inputs from route or query parameters, OData query options or named request headers,
 * checks the required ones, and hands them to one repository method whose result becomes a 200
 * response. Every action catches any exception and turns it into a 500. Most put the message in
 * the response body, but a few carry it only in the status line's reason phrase.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Auxiliares.Lists;
using FenteDex.Library.Extensions;

namespace FenteDex.Controllers.Auxiliares
{
    /// <summary>
    /// The Repository member used by every action comes from the base CommomController, typed by
    /// the AuxiliaresRepository generic argument. Actions share no state of their own and can be
    /// called in any order. Every action requires an authenticated caller through [Authorize].
    /// </summary>
    public class AuxiliaresController : CommomController<FenteDex.Repository.Auxiliares.AuxiliaresRepository>
    {
        /// <summary>
        /// Returns the cheque return reasons in the shape the repository builds for a combo box,
        /// unchanged, as the body of a 200 response.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetAlineasDevolucaoChequesCombo()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetAlineasCombo());
            }
            catch (Exception ex) {
                // Any exception from the repository or the serializer's input becomes a 500 whose
                // body carries only ex.Message. Clients therefore read failures from the error
                // body, not from a typed result.
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the full cheque return reason list from the repository.
        /// GetAlineasDevolucaoChequesCombo serves the combo-shaped form of the same data.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetAlineasDevolucaoCheques()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetAlineasList());
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The only POST action in the controller. The list arrives in the request body and is
        /// passed whole to the repository, which decides what saving means and what value to
        /// return.
        /// </summary>
        [HttpPost]
        [Authorize]
        public HttpResponseMessage SaveAlineasDevolucaoCheques([FromBody] List<AlineaDevolucaoChequesList> alineasDevolucaoCheques)
        {
            try {
                // The controller does no checking of the list, such as for null, empty or
                // duplicate entries. Whatever the repository throws on such input comes back as a
                // 500 with its message.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.SaveAlineasDevolucaoCheques(alineasDevolucaoCheques));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Validates a bank value typed by the user. The value travels in the "Value" header rather
        /// than the URI, and the repository's verdict is returned as is.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage BancoInvalidSearchValue()
        {
            try {
                var descricao = Request.Headers.TryGetValue<string>("Value");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.BancoInvalidSearchValue(descricao));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns every bank the repository lists, with no filtering or paging applied here.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetBancosList()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetBancosList());
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The id is bound from the request URI as a string and passed unchanged. An id that
        /// matches nothing yields whatever the repository returns for it, still with status 200.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetBancoPorId(string id)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetBancoPorId(id));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Web API binds OData query options from the query string into options. The controller
        /// hands them untouched to the repository, so filtering, ordering and paging all happen
        /// there.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetBancoSearchList(ODataQueryOptions<BancoList> options)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetBancoSearch(options));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Looks up address data for a postal code given as id. A null result is treated as "not
        /// found" rather than returned as an empty 200.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCepData(string id)
        {
            try {
                var cepData = Repository.GetCepWs(id);

                // Throwing here is caught by this method's own catch. So a missing CEP ends as a
                // 500 whose reason phrase is "CEP não encontrado".
                if (cepData == null) {
                    throw new System.InvalidOperationException("CEP não encontrado");
                }

                return Request.CreateResponse(HttpStatusCode.OK, cepData);
            }
            catch (Exception ex) {
                // Unlike most actions, this builds a bare response with no body. The error text
                // exists only in ReasonPhrase, so clients must read the status line rather than
                // the error content.
                return new HttpResponseMessage { ReasonPhrase = ex.Message, StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        /// <summary>
        /// Checks a CEST code supplied in the "Value" header and returns the repository's answer,
        /// with no required-field check in the controller.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage CESTInvalidSearchValue()
        {
            try {
                string codigo = Request.Headers.TryGetValue<string>("Value");
                return Request.CreateResponse(HttpStatusCode.OK, Repository.CESTInvalidSearchValue(codigo));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Reads the CEST code from the "Codigo" header inline and returns its data from the
        /// repository.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCESTData()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCESTData(Request.Headers.TryGetValue<string>("Codigo")));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the CEST entries for an NCM code bound from the request URI.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCESTbyNCM(string ncm)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCESTbyNCM(ncm));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// CEST search driven entirely by OData options bound from the query string. No header
        /// input is involved.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCESTSearchList(ODataQueryOptions<CESTList> options)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCESTSearch(options));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Validates a CFOP code against the operation context sent in headers. The two boolean
        /// headers, "CTe" and "NFCe", widen or narrow which codes the repository considers.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage CFOPInvalidSearchValue()
        {
            try {
                // The header names differ from the variable names. "CTe" feeds ExibirCTE and
                // "NFCe" feeds ExibirNFCe, and the repository takes them in the opposite order
                // from how they are read.
                bool ExibirCTE = Request.Headers.TryGetValue<bool>("CTe");
                bool ExibirNFCe = Request.Headers.TryGetValue<bool>("NFCe");
                string OrigemOperacao = Request.Headers.TryGetValue<string>("OrigemOperacao");
                string TipoOperacao = Request.Headers.TryGetValue<string>("TipoOperacao");
                string codigo = Request.Headers.TryGetValue<string>("Value");

                // The operation type and origin must both be present before the repository is
                // called. Each gets its own message so the client can tell which header was
                // missing.
                if (string.IsNullOrEmpty(TipoOperacao.ToString()))
                    throw new Exception("Tipo de operação não informado!");
                if (string.IsNullOrEmpty(OrigemOperacao.ToString()))
                    throw new Exception("Origem da operação não informada!");

                // Arguments go to the repository in the order code, type, origin, NFCe flag, CTe
                // flag. That differs from the header read order, so keep the two aligned when
                // editing.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.CFOPInvalidSearchValue(codigo, TipoOperacao, OrigemOperacao, ExibirNFCe, ExibirCTE));                  
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// CFOP search combining OData options with operation context from headers. Here type and
        /// origin travel as single characters converted to enums, not as strings.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCfopSearchList(ODataQueryOptions<CFOPList> options)
        {
            try {
                bool ExibirCTE = Request.Headers.TryGetValue<bool>("CTe");
                bool ExibirNFCe = Request.Headers.TryGetValue<bool>("NFCe");
                // Casting a char to an enum uses the character's numeric code. For example, a
                // header "S" becomes the enum value 83. A character with no matching member still
                // casts without error and carries that raw number into the repository.
                Library.Enumerations.OrigemOperacaoEnum origemOperacao = (FenteDex.Library.Enumerations.OrigemOperacaoEnum)Request.Headers.TryGetValue<char>("OrigemOperacao");
                Library.Enumerations.TipoOperacaoEnum tipoOperacao = (FenteDex.Library.Enumerations.TipoOperacaoEnum)Request.Headers.TryGetValue<char>("TipoOperacao");

                if (string.IsNullOrEmpty(tipoOperacao.ToString()))
                    throw new Exception("Tipo de operação não informado!");
                if (string.IsNullOrEmpty(origemOperacao.ToString()))
                    throw new Exception("Origem da operação não informada!");

                // The enum arguments go to the repository in the order type then origin. The CTe
                // flag is passed last, matching CFOPInvalidSearchValue.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCfopSearch(options, tipoOperacao, origemOperacao, ExibirNFCe, ExibirCTE));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Validates a tax classification code in "Value" for a given tax ("Tributo") and operation
        /// type. Only the operation type is required by the controller.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage ClassificacaoTributariaInvalidSearchValue()
        {
            try {
                string tributo = Request.Headers.TryGetValue<string>("Tributo");
                string TipoOperacao = Request.Headers.TryGetValue<string>("TipoOperacao");
                string codigo = Request.Headers.TryGetValue<string>("Value");

                // The repository receives the operation type first, then the tax, then the code.
                // That is not the order in which the headers are read.
                if (string.IsNullOrEmpty(TipoOperacao.ToString()))
                    throw new Exception("Tipo de operação não informado!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.ClassificacaoTributariaInvalidSearchValue(TipoOperacao, tributo, codigo));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The operation type arrives as a char in the URI and is converted by its character code,
        /// as in GetCfopSearchList. The tax and CST strings pass through unchanged.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetClassificacoesTributarias(char tipooperacao, string tributo, string cst)
        {
            try {
                FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao = (FenteDex.Library.Enumerations.TipoOperacaoEnum)tipooperacao;

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetClassificacoesTributarias(tipoOperacao, tributo, cst));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Tax classification search. OData options narrow the results, and the CST header is
        /// mandatory because the repository search is scoped by it.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetClassificacaoTributariaSearchList(ODataQueryOptions<ClassificacaoFiscalList> options)
        {
            try {
                string cst = Request.Headers.TryGetValue<string>("CST");

                // An empty or absent CST stops the request with a 500 before any query runs.
                if (string.IsNullOrEmpty(cst))
                    throw new Exception("CST não informado!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetClassificacaoTributariaSearch(options, cst));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Validates a CST code in "Value" for a tax given in the "Imposto" header and an operation
        /// type. It follows the same pattern and argument order as
        /// ClassificacaoTributariaInvalidSearchValue.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage CSTInvalidSearchValue()
        {
            try {
                string imposto = Request.Headers.TryGetValue<string>("Imposto");
                string TipoOperacao = Request.Headers.TryGetValue<string>("TipoOperacao");
                string codigo = Request.Headers.TryGetValue<string>("Value");

                if (string.IsNullOrEmpty(TipoOperacao.ToString()))
                    throw new Exception("Tipo de operação não informado!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.CSTInvalidSearchValue(TipoOperacao, imposto, codigo));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Builds the CST/CSOSN combo for an operation type, given as a char in the URI, and a tax
        /// id. The char is converted through its character code.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetComboCSTCSOSN(char tipooperacao, string tributoid)
        {
            try {
                FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao = (FenteDex.Library.Enumerations.TipoOperacaoEnum)tipooperacao;

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetComboCSTCSOSN(tipoOperacao, tributoid));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the CSTs for an operation type and a tax. The char type is converted by
        /// character code before the repository call.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCSTs(char tipooperacao, string imposto)
        {
            try {
                FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao = (FenteDex.Library.Enumerations.TipoOperacaoEnum)tipooperacao;

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCSTs(tipoOperacao, imposto));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// CST search with OData options. The operation type and tax come from the "TipoOperacao"
        /// and "Tributo" headers, and the tax is passed on as the imposto argument.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCstSearchList(ODataQueryOptions<CSTList> options)
        {
            try {
                // The header is read as a char and converted to the enum only after the checks
                // below. So the repository always receives the enum form.
                char tipooperacao = Request.Headers.TryGetValue<char>("TipoOperacao");

                string imposto = Request.Headers.TryGetValue<string>("Tributo");

                if (string.IsNullOrEmpty(tipooperacao.ToString()))
                    throw new Exception("Tipo de operação não informado!");
                if (string.IsNullOrEmpty(imposto.ToString()))
                    throw new Exception("Tributo não informado!");

                // The same char-code cast as the other operation-type actions. For example, "E"
                // becomes the numeric value 69 of the enum.
                FenteDex.Library.Enumerations.TipoOperacaoEnum tipoOperacao = (FenteDex.Library.Enumerations.TipoOperacaoEnum)tipooperacao;

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCstSearch(options, tipoOperacao, imposto));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Fetches registration data for an entity by the "Id" and "UF" headers. It signals
        /// "nothing found" without an error status.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetEntidadeData()
        {
            try {
                string id = Request.Headers.TryGetValue<string>("Id");
                string uf = Request.Headers.TryGetValue<string>("UF");
 
                // The third repository argument is always passed as an empty string by this
                // action.
                var entidadeData = Repository.GetClienteWs(id, uf, "");

                // A null result becomes a 200 with the literal body false, not a 404. Callers
                // distinguish found from not found by the body's type.
                if(entidadeData == null)
                {
                    return Request.CreateResponse(HttpStatusCode.OK, false);
                }


                return Request.CreateResponse(HttpStatusCode.OK, entidadeData);
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the parameters of one financial document for a company and transaction. All
        /// three headers are mandatory.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetDocumentoFinanceiroParametros()
        {
            try {
                var docfinanceiroId = Request.Headers.TryGetValue<string>("DocumentoId");
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var transacaoId = Request.Headers.TryGetValue<string>("TransacaoId");

                // A single check covers all three ids. Any one of them missing yields the same
                // "Parâmetros não informados!" message, with no indication of which one.
                if (string.IsNullOrEmpty(docfinanceiroId) || string.IsNullOrEmpty(empresaId) || string.IsNullOrEmpty(transacaoId))
                    throw new Exception("Parâmetros não informados!");

                // The repository takes company, transaction, then document. That differs from the
                // header read order, where the document id comes first.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentoFinanceiroParametros(empresaId, transacaoId, docfinanceiroId));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists financial documents, always passing an empty string as the repository's only
        /// argument, so no caller input narrows the list.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetDocumentosFinanceirosList()
        {
            try {
                // The empty string is fixed here. Any filtering by that argument would need a
                // different action or a change to this call.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentosFinanceirosList(""));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the financial documents usable for change ("troco") for a company and
        /// transaction. Both ids are required.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetDocumentosFinanceirosTroco()
        {
            try {

                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var transacaoId = Request.Headers.TryGetValue<string>("TransacaoId");

                // Either id missing rejects the request before the repository is reached.
                if (string.IsNullOrEmpty(empresaId) || string.IsNullOrEmpty(transacaoId))
                    throw new Exception("Parâmetros não informados!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentosFinanceirosTroco(empresaId, transacaoId));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Lists financial documents for a transaction. Only the company and transaction ids are
        /// mandatory. The document id, title type and both flags are optional refinements passed
        /// through as read.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetDocumentosFinanceirosListPorTransacao()
        {
            try {
                var docfinanceiroId = Request.Headers.TryGetValue<string>("DocFinanceiroId");
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                // Read as bool, passed to the repository as the last argument.
                var somentePDV = Request.Headers.TryGetValue<bool>("SomentePDV");
                var tipoTitulo = Request.Headers.TryGetValue<string>("TipoTitulo");
                var transacaoId = Request.Headers.TryGetValue<string>("TransacaoId");
                var tipoBaixaNull = Request.Headers.TryGetValue<bool>("TipoBaixaNull");

                if (string.IsNullOrEmpty(empresaId) || string.IsNullOrEmpty(transacaoId))
                    throw new Exception("Parâmetros não informados!");

                // Argument order is company, transaction, title type, null-settlement flag,
                // document id, PDV flag. Header names map one-to-one but in a different sequence.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentosFinanceirosListPorTransacao(empresaId, transacaoId, tipoTitulo, tipoBaixaNull, docfinanceiroId, somentePDV));       
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Chooses between two repository overloads depending on whether a title type is supplied.
        /// Several headers are read that only one branch uses.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetDocumentosFinanceiros()
        {
            try {
                var empresaId = Request.Headers.TryGetValue<string>("EmpresaId");
                var incluirTodos = Request.Headers.TryGetValue<bool>("IncluirTodos");
                var isAgrupar = Request.Headers.TryGetValue<bool>("IsAgrupar");
                var possuiComprovante = Request.Headers.TryGetValue<bool>("PossuiComprovante");
                var somentePDV = Request.Headers.TryGetValue<bool>("SomentePDV");
                var tipoTitulo = Request.Headers.TryGetValue<string>("TipoTitulo");
                var transacaoId = Request.Headers.TryGetValue<string>("TransacaoId");

                // With no "TipoTitulo", the transaction-based overload runs, using the PDV,
                // receipt and include-all flags. With a title type, only the company id, title
                // type and grouping flag are used. In that case a sent TransacaoId is ignored.
                if (string.IsNullOrEmpty(tipoTitulo))
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentosFinanceiros(empresaId, transacaoId, somentePDV, possuiComprovante, incluirTodos));                  
                else
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.GetDocumentosFinanceiros(empresaId, tipoTitulo, isAgrupar));                 
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Asks the repository whether a financial document requires authorization. The document id
        /// header is not checked here, so an absent one reaches the repository as read.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage VerificaDocumentoExigeAutorizacao()
        {
            try {
                var documentoFinanceiroId = Request.Headers.TryGetValue<string>("DocumentoFinanceiroId");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.VerificaDocumentoExigeAutorizacao(documentoFinanceiroId));                 
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Looks up the EFD PIS/COFINS entry by code. An empty or absent "Codigo" header is
        /// rejected before the repository call.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetEFDPisCofinsByCodigo()
        {
            try {
                var codigo = Request.Headers.TryGetValue<string>("Codigo");

                // The message reports the CST, though the value checked comes from the "Codigo"
                // header.
                if (string.IsNullOrEmpty(codigo))
                    throw new Exception("CST não informado!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetEFDPisCofinsByCodigo(codigo));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// EFD PIS/COFINS table search. OData options come from the query string, and a required
        /// CST header scopes the search.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetEFDPisCofinsSearchList(ODataQueryOptions<EFDPISCOFINSList> options)
        {
            try {
                string cst = Request.Headers.TryGetValue<string>("CST");

                if (string.IsNullOrEmpty(cst))
                    throw new Exception("CST não informado!");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTabelaEFDPISCOFINSSearch(options, cst));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the states. The "AmbienteNacional" header flag is forwarded so the repository
        /// can decide which set applies.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetEstados()
        {
            try {
                var ambienteNacional = Request.Headers.TryGetValue<bool>("AmbienteNacional");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetEstados(ambienteNacional));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the cities for a state id bound from the URI as a 16-bit integer, so only values
        /// from -32768 to 32767 fit.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCidades(Int16 id)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCidades(id));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetRamosAtividades()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetRamosAtividades());
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Checks whether a document series is already in use for a company and model, optionally
        /// per PDV. The outcome depends on the "OrigemEmpresa" flag.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage SerieUtilizada()
        {
            try {
                // The company id is parsed as a Guid rather than a string, unlike the other
                // actions, so it can be compared with Guid.Empty below.
                var EmpId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var modelo = Request.Headers.TryGetValue<string>("Modelo");
                var pdvId = Request.Headers.TryGetValue<string>("PDVId");
                var origemEmpresa = Request.Headers.TryGetValue<bool>("OrigemEmpresa");
                var serie = Request.Headers.TryGetValue<string>("Serie");

                // A zero Guid is rejected just like a missing model or series. The PDV id is the
                // one identifier allowed to be empty.
                if (EmpId == Guid.Empty)
                    throw new Exception("Não foi possível obter o id da empresa!");
                if (string.IsNullOrEmpty(modelo))
                    throw new Exception("Não foi possível obter o modelo!");
                if (string.IsNullOrEmpty(serie))
                    throw new Exception("Não foi possível obter a série!");

                // Argument order is company, model, PDV, series, origin flag. The series moves
                // after the PDV id compared with the header order.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.SerieUtilizada(EmpId, modelo, pdvId, serie, origemEmpresa));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
             
        /// <summary>
        /// Returns NCM data for the code in the "Codigo" header. There is no emptiness check,
        /// unlike GetEFDPisCofinsByCodigo.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetNCMData()
        {
            try {
                var codigo = Request.Headers.TryGetValue<string>("Codigo");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetNCMData(codigo));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// NCM search driven only by OData query options.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetNCMSearchList(ODataQueryOptions<NCMList> options)
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetNCMSearch(options)); 
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Validates an NCM value from the "Value" header and returns the repository's verdict.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage NCMInvalidSearchValue()
        {
            try {
                string value = Request.Headers.TryGetValue<string>("Value");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.NCMInvalidSearchValue(value));                  
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }      

        /// <summary>
        /// Despite the Get prefix, this action runs the repository's PMPF update and returns that
        /// method's result. Each request triggers the update.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetPMPFData()
        {
            try {

                // Takes no input, so the request carries nothing that changes what is updated.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.UpdatePMPFData());
            }
            catch (Exception ex) {
                // Errors are reported only through ReasonPhrase with no body, as in GetCepData.
                // Callers must read the status line.
                return new HttpResponseMessage { ReasonPhrase = ex.Message, StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        /// <summary>
        /// Returns the transaction's parameters for a given CFOP. Both the "CFOP" and "TransacaoId"
        /// headers are required.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetParametrosCfopTransacao()
        {
            try {
                string cfop = Request.Headers.TryGetValue<string>("CFOP");
                var transacaoId = Request.Headers.TryGetValue<string>("TransacaoId");

                // Each missing header has its own message. CFOP is checked first, so a request
                // lacking both reports only the CFOP.
                if (string.IsNullOrEmpty(cfop))
                    throw new Exception("CFOP não informado!");
                if (string.IsNullOrEmpty(transacaoId))
                    throw new Exception("Transacao não informada!");

                // CFOP goes first and the transaction id second, matching the header read order.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetParametrosCfopTransacao(cfop, transacaoId));           
            }
            catch (Exception ex) {
                // Uses the body-less reason-phrase error form, not CreateErrorResponse.
                return new HttpResponseMessage { ReasonPhrase = ex.Message, StatusCode = HttpStatusCode.InternalServerError };
            }
        }

        /// <summary>
        /// Returns the card types from the repository with no parameters.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetCartaoTipos()
        {
            try {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetCartaoTipos());               
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the card brands for electronic fiscal documents, through the repository's
        /// GetBandeirasDFe.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetRedesTefBandeirasDfe()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetBandeirasDFe());
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns one TEF network configuration selected by the integer headers "TefId" and
        /// "TerminalId".
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetRedeTef()
        {
            try
            {
                // Both ids are parsed as int and passed without range or presence checks. Whatever
                // the repository makes of the parsed values decides the result.
                int tefId = Request.Headers.TryGetValue<int>("TefId");
                int terminalId = Request.Headers.TryGetValue<int>("TerminalId");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetRedeTef(tefId, terminalId));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns all TEF networks, without the id filters used by GetRedeTef.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetRedesTef()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetRedesTef());
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The only action that does not touch the repository. It returns the communication-type
        /// list exposed by the TEF TipoComunicacao helper.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetRedesTefTipoComunicacao()
        {
            try
            {
                // The list comes from the TipoComunicacao helper's GetAll. The catch remains for
                // any exception that call raises.
                return Request.CreateResponse(HttpStatusCode.OK, FenteDex.Helpers.TEF.Enums.TipoComunicacao.GetAll());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the taxes applicable to a tax regime code read from the "crt" header. It is
        /// optionally constrained by the "permitetribporuf" flag.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTributos()
        {
            try
            {
                string crt = Request.Headers.TryGetValue<string>("crt");
                // Read as a nullable bool and passed on as bool?, so the repository receives a
                // three-state value rather than a plain true/false.
                bool? permitetribporuf = Request.Headers.TryGetValue<bool?>("permitetribporuf");                             

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTributos(crt, permitetribporuf));
            }
            catch (Exception ex) {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }      

        /// <summary>
        /// Like GetPMPFData, this GET action invokes a repository update, here UpdateVMERPData, and
        /// returns its result.
        /// </summary>
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetVMERPData()
        {
            try
            {
                // No request input is read, so every call runs the same update.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.UpdateVMERPData());
            }
            catch (Exception ex)
            {
                // Reports failure through ReasonPhrase alone with no body, matching the other
                // update-style and lookup actions that use this form.
                return new HttpResponseMessage { ReasonPhrase = ex.Message, StatusCode = HttpStatusCode.InternalServerError };
            }
        }
    }
}
