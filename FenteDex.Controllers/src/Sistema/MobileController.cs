/*
 * Serves authorized endpoints for mobile clients: price and client adjustments, lookup lists,
 * filter trees and reports. Nearly every action is a thin wrapper that calls one MobileRepository
 * method, returns its result with status 200, and on any exception logs it and returns 500 with
 * the exception message. Actions that change data also pass the caller's IP from GetClientIp.
 * ReportAutomacao, ReportVenda and ReportPosicaoTanque first pull live data from the fuel monitor
 * hub through two private helpers, which query each monitor separately, and then hand that list to
 * the repository together with the filter.
 */
using FenteDex.BaseModels.Sistema.Mobile;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Controllers.Services.Hub;
using FenteDex.Repository.Sistema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace FenteDex.Controllers.Sistema
{
    /// <summary>
    /// Inherits the generic read, save and delete actions and the class-level Authorize of
    /// CommomController, bound to MobileRepository, so Repository here is typed as
    /// MobileRepository.
    /// </summary>
    [RoutePrefix("api/mobile")]
    public class MobileController : CommomController<MobileRepository>
    {
        /// <summary>
        /// Collects abastecimento records from every monitor of the company for the period
        /// dtinicial to dtfinal. Example: if the company has monitors A, B and C and the hub throws
        /// for B, the result holds A's rows followed by C's, and only B's error is logged.
        /// </summary>
        private List<AbastecimentoList> GetAbastecimentosMonitor(DateTime dtinicial, DateTime dtfinal, string empresaid)
        {
            // The caller's empresaid is converted here, and the converted code is used both to
            // list the monitors and as ClienteId in each hub query.
            var codCliente = Repository.GetEmpresaId(empresaid);
            var lista = new List<AbastecimentoList>();
            // The second argument picks which monitors are listed, and GetMedicoesMonitor passes a
            // different value. If no monitor comes back, the loop never runs and an empty list,
            // not null, is returned.
            foreach (var monitorId in Repository.GetMonitoresIds(codCliente, "ABS"))
            {
                // The try sits inside the loop, so an exception from one monitor only skips that
                // monitor. The report is then built from the remaining monitors, and apart from
                // the log the caller gets no sign that data is missing.
                try
                {
                    // The hub takes an array of query parameters. Each iteration builds a single
                    // entry with the same client and period but this monitor's id as a string.
                    var filter = new[]
                    {
                            new QueryParams
                            {
                                ClienteId = codCliente,
                                DataInicial = dtinicial,
                                DataFinal = dtfinal,
                                OperadorId = string.Empty,
                                MonitorId = monitorId.ToString(),
                            }
                        };

                    // The hub is reached through its static Instance and called synchronously, one
                    // monitor after another, so the time spent here grows with the number of
                    // monitors.
                    var response = MonitorCombustiveisHubListener.Instance.ListaAbastecimentosPorPeriodo(filter);
                    // The null-conditional operator lets a null response through, and like an
                    // empty one it adds nothing. ToList runs inside the try, so errors raised
                    // while enumerating the response are caught here too.
                    var listaConvertida = response?.ToList();
                    if (listaConvertida != null && listaConvertida.Any())
                    {
                        lista.AddRange(listaConvertida);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Erro ao tentar obter lista de abastecimentos do monitor para o MOBILE (TSM)");
                }
            }
            // Rows keep monitor order and are not deduplicated, so a record returned by two
            // monitors appears twice.
            return lista;
        }

        /// <summary>
        /// Gathers the current measurements from each monitor, using the same per-monitor isolation
        /// as GetAbastecimentosMonitor. It expects an already converted company code, which
        /// ReportPosicaoTanque provides by calling Repository.GetEmpresaId first. No period is
        /// sent, only client and monitor id.
        /// </summary>
        private List<MedicaoProxy> GetMedicoesMonitor(string empresaId)
        {
            var lista = new List<MedicaoProxy>();
            foreach (var monitorId in Repository.GetMonitoresIds(empresaId, "TNQ"))
            {
                try
                {
                    var filter = new[]
                    {
                            new QueryParams
                            {
                                ClienteId = empresaId,
                                MonitorId = monitorId.ToString(),
                            }
                        };

                    // A null or empty response adds nothing; an exception is logged and the loop
                    // moves on to the next monitor.
                    var response = MonitorCombustiveisHubListener.Instance.ListaMedicoesAtual(filter);
                    var listaConvertida = response?.ToList();
                    if (listaConvertida != null && listaConvertida.Any())
                    {
                        lista.AddRange(listaConvertida);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Erro ao tentar obter lista de medições atuais do monitor para o MOBILE (TSM)");
                }
            }
            return lista;
        }

        /// <summary>
        /// Accepts only POST. The method-level Authorize repeats the class-level requirement. The
        /// adjustment payload and the caller's IP are passed to the repository, and whatever it
        /// returns becomes the 200 body.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesCombustivelAplica([FromBody] ParamsAdjustes updatePrice)
        {
            try
            {
                // Any exception from the repository is logged and its message returned with status
                // 500.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesCombustivel_Aplica(updatePrice: updatePrice, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Both dates must be present, and the check runs before the repository is touched. If the
        /// body is missing, filter is null and the dereference throws, so the caller gets 500
        /// rather than 400.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesCombustivelFill([FromBody] ReportFilter filter)
        {
            try
            {
                if (!filter.endDate.HasValue || !filter.startDate.HasValue)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "É obrigatório informar Data Inicial e Data Final!");
                }
                // The filter goes through unchanged. The order of the two dates is not checked
                // here.
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesCombustivel_Fill(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// With FromBody on a string, Web API binds the whole request body as a single JSON string
        /// value. That value and the caller's IP go to the repository.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesCombustivelRemove([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesCombustivel_Remove(id: id, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The same date rule as AjustesCombustivelFill, applied to product adjustments.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesProdutosFill([FromBody] ReportFilter filter)
        {
            try
            {
                if (!filter.endDate.HasValue || !filter.startDate.HasValue)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "É obrigatório informar Data Inicial e Data Final!");
                }
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesProdutos_Fill(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Mirrors AjustesCombustivelAplica for products, and likewise forwards the caller's IP.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesProdutosAplica([FromBody] ParamsAdjustes updatePrice)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesProdutos_Aplica(updatePrice: updatePrice, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// A GET action: codigoEmpresa and id come from the query string and are passed on
        /// unchanged.
        /// </summary>
        [System.Web.Http.AcceptVerbs("Get")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesValoresPersonalizadoEmpresaFill(string codigoEmpresa, string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientesValoresPersonalizado_Fill(codigoEmpresa: codigoEmpresa, id: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Returns the repository's payment-method list for the given company code.
        /// </summary>
        [System.Web.Http.AcceptVerbs("Get")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesValoresPersonalizadoFillDropDownMeiosPgtos(string codigoEmpresa)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientesValoresPersonalizado_FillDropDown_MeiosPgto(codigoEmpresa: codigoEmpresa));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Takes no parameters, so every caller gets the same list whatever the company.
        /// </summary>
        [System.Web.Http.AcceptVerbs("Get")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesValoresPersonalizadoFillDropDownTipoValor()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientesValoresPersonalizado_FillDropDown_TipoValor());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Removes by the id in the body, recording the caller's IP.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesValoresPersonalizadoRemove([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientesValoresPersonalizado_Remove(id: id, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Passes the custom-value payload and the caller's IP. Nothing in the payload is validated
        /// here.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesValoresPersonalizadoAplica([FromBody] ParamsClienteValorPersonalizado clienteVP)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientesValoresPersonalizado_Aplica(clienteVP: clienteVP, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Applies the client payload with the caller's IP; validation, if any, is left to the
        /// repository.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage AjustesClientesAplica([FromBody] ParamsCliente cliente)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.AjustesClientes_Aplica(cliente: cliente, ipAddress: GetClientIp));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// id is optional. When it is omitted, the default is passed as idCliente unchanged.
        /// </summary>
        [System.Web.Http.AcceptVerbs("Get")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterClientesEmpresa(string codigoEmpresa, string id = "")
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterClientes(codigoEmpresa: codigoEmpresa, idCliente: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The body value is forwarded as codigoEmpresa, a company code, not an entity id. The tree
        /// actions that follow work the same way.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterCombustiveisTree([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterCombustiveis_Tree(codigoEmpresa: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Body string forwarded as the company code.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterGruposProdutosTree([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterGruposProdutos_Tree(codigoEmpresa: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Same body binding; the result is a product list rather than a tree.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterProdutos([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterProdutos(codigoEmpresa: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Body string forwarded as the company code.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterProdutosTree([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterProdutos_Tree(codigoEmpresa: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Body string forwarded as the company code.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage FilterTurnosTree([FromBody] string id)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.FilterTurnos_Tree(codigoEmpresa: id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// No date validation: the filter reaches the repository exactly as received.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportDre([FromBody] ReportFilter filter)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportDre(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The dates are read with .Value before the repository is called. If either is missing,
        /// InvalidOperationException is thrown, caught below and answered with 500, unlike the Fill
        /// endpoints, which return 400. Monitor rows are collected for the whole period and given
        /// to the repository together with the filter.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportAutomacao([FromBody] ReportFilter filter)
        {
            try
            {
                var abastecimentos = GetAbastecimentosMonitor(filter.startDate.Value, filter.endDate.Value, filter.idEmpresa);
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportAutomacao(filter: filter, abastecimentos: abastecimentos));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ReportAutomacao: both dates are needed to query the monitors, and the
        /// collected rows are passed to the repository report.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportVenda([FromBody] ReportFilter filter)
        {
            try
            {
                var abastecimentos = GetAbastecimentosMonitor(filter.startDate.Value, filter.endDate.Value, filter.idEmpresa);
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportVenda(filter: filter, abastecimentos: abastecimentos));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Pass-through report with no validation.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportFormaPgto([FromBody] ReportFilter filter)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportFormaPgto(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Pass-through report; the filter is not checked here.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportSaldoCarteiraContabil([FromBody] ReportFilter filter)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportSaldoCarteiraContabil(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Pass-through report; the filter is not checked here.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportTicketMedio([FromBody] ReportFilter filter)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportTicketMedio(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Pass-through report; the filter is not checked here.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportResumoCaixa([FromBody] ReportFilter filter)
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportResumoCaixa(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// The company id is converted here because GetMedicoesMonitor expects the converted code.
        /// The measurements it returns are current values, not limited by the filter's dates.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportPosicaoTanque([FromBody] ReportFilter filter)
        {
            try
            {
                var medicoes = GetMedicoesMonitor(Repository.GetEmpresaId(filter.idEmpresa));
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportPosicaoTanque(filter: filter, medicoes: medicoes));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Only startDate is required; endDate is not checked and goes through as received.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportPontoEquilibrio([FromBody] ReportFilter filter)
        {
            try
            {
                if (!filter.startDate.HasValue)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "É obrigatório informar Data!");
                }
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportPontoEquilibrio(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Both dates are required, as in the Fill endpoints, and the check runs before the
        /// repository.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.AuthorizeAttribute]
        public HttpResponseMessage ReportGrupoProduto([FromBody] ReportFilter filter)
        {
            try
            {
                if (!filter.endDate.HasValue || !filter.startDate.HasValue)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "É obrigatório informar Data Inicial e Data Final!");
                }
                return Request.CreateResponse(HttpStatusCode.OK, Repository.ReportGrupoProduto(filter: filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }
    }
}
