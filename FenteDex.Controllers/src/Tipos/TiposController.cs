/*
 * Serves the lookup lists used to fill selection controls, such as card, document, phone and
 * product types, through the repository inherited from CommomController. Most actions take no
 * input and return the repository list directly; two read a header, and one takes an id from the
 * route or query. Every action answers 200 with the data, or 500 with the exception message when
 * anything throws, including a missing required header.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Tipos;

namespace FenteDex.Controllers.Tipos
{
    public class TiposController : CommomController<TiposRepository>
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposCartoes()
        {
            try
            {
                // Card types come back as SimpleCombo entries keyed by string, while the
                // guarda-documento and product types use int keys.
                List<SimpleCombo<String>> tipos = Repository.GetTiposCartoes();
                return Request.CreateResponse(HttpStatusCode.OK, tipos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposDocumento()
        {
            try
            {
                // TipoEntidade is required. Without it the action stops with a 500 before reaching
                // the repository, because the validation message goes through the same catch as
                // repository errors.
                string tipoEntidade = Request.Headers.TryGetValue<string>("TipoEntidade");

                if (String.IsNullOrEmpty(tipoEntidade))
                    throw new Exception("Não foi possível obter o tipo da entidade!");

                return Request.CreateResponse(HttpStatusCode.OK, this.Repository.GetTiposDocumento(tipoEntidade));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposGuardaDocumentos()
        {
            try
            {
                // Returns an integer-keyed SimpleCombo list without filtering.
                List<SimpleCombo<int>> tipoGuardaDocs = Repository.GetTiposGuardaDocumentos();
                return Request.CreateResponse(HttpStatusCode.OK, tipoGuardaDocs);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }

        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposNegociacaoAD()
        {
            try
            {
                // Returned in the same string-keyed combo shape as the card types.
                List<SimpleCombo<String>> tipos = Repository.GetTiposNegociacaoAD();
                return Request.CreateResponse(HttpStatusCode.OK, tipos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposOperacoesContabeis()
        {
            try
            {
                // The result goes straight into the response, with no local variable or filtering.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTiposOperacoesContabeis());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposPlanoDeContas()
        {
            try
            {
                // The action name differs from the repository method it calls,
                // GetTiposPlanosDeContas, so search for both names when tracing this list.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTiposPlanosDeContas());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTipoDocumentoTemplate(string id)
        {
            try
            {
                // The id arrives as a string from the route or query and is passed on without
                // validation, so a null or empty id reaches the repository unchanged.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTipoDocumentoTemplate(id));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposProdutos()
        {
            try
            {
                // The Combustivel header is read as a bool and is the only filter sent to the
                // repository for product types.
                bool combustivel = Request.Headers.TryGetValue<bool>("Combustivel");
                List<SimpleCombo<int>> tipos = Repository.GetTiposProdutos(combustivel);
                return Request.CreateResponse(HttpStatusCode.OK, tipos);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposProdutosDualList()
        {
            try
            {
                // Unlike GetTiposProdutos, this list takes no Combustivel flag.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTiposProdutosDualList());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetTiposTelefone()
        {
            try
            {
                // Returns the phone types as the repository builds them.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetTiposTelefone());
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
