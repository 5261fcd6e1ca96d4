/*
 * Exposes fuel-dispensing records over HTTP: pending authorizations, totals per nozzle, meter
 * readings, management lists, and operations that mark, confirm or release records in use. Every
 * action takes its inputs from request headers, never from the query string or body, even for the
 * POST routes. Each action then makes a single call to the matching Repository method and returns
 * its result with a 200 response. Any exception is passed to Logger.Error and then turned into the
 * response by RespostaErro, so callers see both success and failure as normal responses. The
 * actions share no state of their own beyond the inherited Repository and Logger, so they can be
 * called in any order.
 */
using FenteDex.EFLibrary.Infrastructure.Controller;
using Evnobex.FuelMonitor.BaseModels;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Repository;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using System;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using static Evnobex.FuelMonitor.Repository.AbastecimentosRepository;
using Evnobex.FuelMonitor.Api.Controllers.Base;

namespace Evnobex.FuelMonitor.Api.Controllers;

/// <summary>
/// Each action is marked AllowAnonymous, so no action here asks the caller to be authenticated. The
/// entity and repository types are fixed by the generic arguments passed to BaseController.
/// </summary>
[ApiController]
[Route("api/fuelmonitor/abastecimentos")]
public class AbastecimentosController(IHttpContextAccessor httpContextAccessor) : BaseController<Abastecimento, AbastecimentosRepository>(httpContextAccessor)
{
    /// <summary>
    /// Calcula a soma total de vendas por bico de um período
    /// </summary>
    /// <returns>Totalizador de vendas por bico</returns>
    [AllowAnonymous]
    [HttpGet("gettotalvendabico")]
    public ActionResult GetTotalVendaBico()
    {
        // Every action uses this same try/catch shape. Header reads and the repository call are
        // inside the try block, so a failure in either one ends up in the catch below.
        try
        {
            // This action names its period headers DataAbertura and DataFechamento, while the
            // management and period-list actions further down use DataInicial and DataFinal. A
            // client must send the header names that the specific route expects.
            var dataInicial = Request.Headers.TryGetValue<DateTime>("DataAbertura");
            var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFechamento");
            // Unlike most actions here, this one reads MonitorId and OperadorId as Guid rather
            // than string, so the header text is converted to Guid before it reaches the
            // repository.
            var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<Guid>("OperadorId");

            // The argument order differs from the order the headers are read: monitor first, then
            // the two dates, then the operator.
            var result = Repository.GetTotalVendaBico(monitorId, dataInicial, dataFinal, operadorId);

            return Ok(result);
        }
        catch (Exception exception)
        {
            // The exception is logged before the response is built, so the log keeps the failure
            // even though the caller only sees what RespostaErro returns.
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getpendentes")]
    public ActionResult GetPendentes(ODataQueryOptions<AbastecimentoList> options)
    {
        try
        {
            // MonitorId and OperadorId are passed on as raw strings, and any parsing or matching
            // is left to the repository.
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");

            // This action, GetByBico and GetByIdentificador all share GetAbastecimentosPendentes
            // and differ only in the extra filter. Here the nozzle code is null and no identifier
            // is given. GetByBico passes the nozzle code, and GetByIdentificador passes null for
            // the nozzle plus an identifier as the fifth argument. The OData options from the
            // request go straight through, so the repository applies them to the query.
            var oDataSource = Repository.GetAbastecimentosPendentes(options, monitorId, operadorId, null);

            return Ok(oDataSource);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda de um bico
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getbybico")]
    public ActionResult GetByBico(ODataQueryOptions<AbastecimentoList> options)
    {
        try
        {
            // The nozzle code comes from the BicoCodigo header, as text, rather than the BicoId
            // header that the meter-reading actions use.
            var bicoCodigo = Request.Headers.TryGetValue<string>("BicoCodigo");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");

            // The nozzle code takes the fourth position, the same slot that GetPendentes fills
            // with null.
            var oDataSource = Repository.GetAbastecimentosPendentes(options, monitorId, operadorId, bicoCodigo);

            return Ok(oDataSource);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda por identificação de lanche
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getbyidentificador")]
    public ActionResult GetByIdentificador(ODataQueryOptions<AbastecimentoList> options)
    {
        try
        {
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");
            var identificador = Request.Headers.TryGetValue<string>("Identificador");

            // Null in the nozzle slot means the identifier is the only filter added on top of
            // monitor and operator.
            var oDataSource = Repository.GetAbastecimentosPendentes(options, monitorId, operadorId, null, identificador);

            return Ok(oDataSource);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getstrfullpendentes")]
    public ActionResult GetStrFullPendentes(ODataQueryOptions<AbastecimentoList> options)
    {
        try
        {
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");
            var bicoCodigo = Request.Headers.TryGetValue<string>("BicoCodigo");

            // Only the three header values reach the repository here, so OData query options in
            // the request do not shape this result.
            var oDataSource = Repository.GetStrFullPendentes(monitorId, operadorId, bicoCodigo);

            return Ok(oDataSource);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getallpendentes")]
    public ActionResult GetAllPendentes()
    {
        try
        {
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");

            // This call takes no OData options and no nozzle filter; monitor and operator are the
            // only inputs.
            var list = Repository.GetAllPendentes(monitorId, operadorId);
            return Ok(list);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Libera os abastecimentos de um vínculo
    /// </summary>
    /// <returns>Resultado da liberação</returns>
    [AllowAnonymous]
    [HttpGet("liberaabastecimentoporvinculo")]
    public ActionResult LiberaAbastecimentoPorVinculo()
    {
        try
        {
            // The link id arrives as a string and is handed over unchanged; this action does not
            // validate its format.
            var vinculoId = Request.Headers.TryGetValue<string>("VinculoId");

            var result = Repository.LiberaAbastecimentoPorVinculo(vinculoId);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Libera abastecimentos em uso de um cliente
    /// </summary>
    /// <returns>Indica se a operação foi concluída</returns>
    [AllowAnonymous]
    [HttpPost("clearabastecimentosemusoclient")]
    public ActionResult ClearAbastecimentosEmUsoClient()
    {
        try
        {
            // TipoUso is read as a string and passed alongside the client id, so the repository
            // decides which in-use records for that client are cleared.
            var clientId = Request.Headers.TryGetValue<string>("ClientId");
            var tipoUso = Request.Headers.TryGetValue<string>("TipoUso");

            var result = Repository.ClearAbastecimentosEmUsoClient(clientId, tipoUso);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Confirma o uso de abastecimentos
    /// </summary>
    /// <returns>Indica se a operação foi concluída</returns>
    [AllowAnonymous]
    [HttpPost("confirmausoabastecimento")]
    public ActionResult ConfirmaUsoAbastecimento()
    {
        try
        {
            // All the ids arrive in one header value, and splitting them is left to the
            // repository.
            var ids = Request.Headers.TryGetValue<string>("Ids");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var tipoUso = Request.Headers.TryGetValue<string>("TipoUso");
            var vinculoInfo = Request.Headers.TryGetValue<string>("VinculoInfo");

            // The monitor id goes first even though it is read second, so keep this order if the
            // repository signature changes.
            var result = Repository.ConfirmaUsoAbastecimento(monitorId, ids, tipoUso, vinculoInfo);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Marca abastecimentos como em uso
    /// </summary>
    /// <returns>Indica se a operação foi concluída</returns>
    [AllowAnonymous]
    [HttpPost("setusoabastecimento")]
    public ActionResult SetUsoAbastecimento()
    {
        try
        {
            // Same header set as ConfirmaUsoAbastecimento except MonitorId, which this call does
            // not take.
            var ids = Request.Headers.TryGetValue<string>("Ids");
            var tipoUso = Request.Headers.TryGetValue<string>("TipoUso");
            var vinculoInfo = Request.Headers.TryGetValue<string>("VinculoInfo");

            var result = Repository.SetUsoAbastecimento(ids, tipoUso, vinculoInfo);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna os encerrantes do período informado
    /// </summary>
    /// <returns>Informações de encerrantes do período</returns>
    [AllowAnonymous]
    [HttpGet("getencerrantesporperiodo")]
    public ActionResult GetEncerrantesPorPeriodo()
    {
        try
        {
            // QueryParams is reached through the using static of AbastecimentosRepository. The
            // header names are mapped onto its properties here, so DataAbertura fills DataInicial
            // and DataFechamento fills DataFinal.
            var queryParams = new QueryParams()
            {
                BicoId = Request.Headers.TryGetValue<string>("BicoId"),
                DataInicial = Request.Headers.TryGetValue<DateTime>("DataAbertura"),
                DataFinal = Request.Headers.TryGetValue<DateTime>("DataFechamento"),
                MonitorId = Request.Headers.TryGetValue<string>("MonitorId")
            };

            // Of all the actions, this is the only one that passes a single parameter object
            // instead of separate arguments.
            var encerrante = Repository.GetEncerrantesPorPeriodo(queryParams);

            return Ok(encerrante);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna encerrante final do bico
    /// </summary>
    /// <returns>Encerrante final do bico</returns>
    [AllowAnonymous]
    [HttpGet("getencerrantefinalbico")]
    public ActionResult GetEncerranteFinalBico()
    {
        try
        {
            var bicoId = Request.Headers.TryGetValue<string>("BicoId");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");

            // Monitor comes before nozzle in this call, which is the reverse of the order in which
            // the headers are read.
            var encerranteFinal = Repository.GetEncerranteFinalBico(monitorId, bicoId);

            return Ok(encerranteFinal);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }
    /// <summary>
    /// Verifisa se o operador possui outros abastecimentos pendentes
    /// </summary>
    [AllowAnonymous]
    [HttpGet("hasoutrospendentes")]
    public ActionResult HasOutrosPendentes()
    {
        try
        {
            // ClienteId is read as int, unlike the string client id used by
            // ClearAbastecimentosEmUsoClient. The header must hold an integer value for this
            // route.
            var clienteId = Request.Headers.TryGetValue<int>("ClienteId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");

            var result = Repository.HasOutrosPendentes(clienteId, operadorId);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Libera os abastecimentos de um operador
    /// </summary>
    [AllowAnonymous]
    [HttpGet("liberaabastecimentosoperador")]
    public ActionResult LiberaAbastecimentosOperador()
    {
        try
        {
            // The operator id is the only input, so the release is scoped to that operator alone.
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");

            var result = Repository.LiberaAbastecimentosOperador(operadorId);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Cancela o cancelamento de uma requisição de abastecimento, liberando para novo cancelamento
    /// </summary>
    [AllowAnonymous]
    [HttpGet("liberaabastecimentoporidscancelamento")]
    public ActionResult LiberaAbastecimentoPorIdsCancelamento()
    {
        try
        {
            // The ids are passed as a single header string, as in ConfirmaUsoAbastecimento and
            // SetUsoAbastecimento.
            var ids = Request.Headers.TryGetValue<string>("Ids");

            var result = Repository.LiberaAbastecimentoPorIdsCancelamento(ids);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de gestão de abastecimentos
    /// </summary>
    /// <returns>Lista de gestão de abastecimentos</returns>
    [AllowAnonymous]
    [HttpGet("getgestaoabastecimentoslist")]
    public ActionResult GetGestaoAbastecimentosList()
    {
        try
        {
            // Dates and times come in separate headers: dates as DateTime, and HorarioInicial and
            // HorarioFinal as plain strings whose format the repository interprets.
            var dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
            var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
            var horarioInicial = Request.Headers.TryGetValue<string>("HorarioInicial");
            var horarioFinal = Request.Headers.TryGetValue<string>("HorarioFinal");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            // Pendentes is read as bool and passed last, after Tipo, even though it is read before
            // Tipo.
            var pendentes = Request.Headers.TryGetValue<bool>("Pendentes");
            var tipo = Request.Headers.TryGetValue<string>("Tipo");

            // The result is returned directly without a local variable, which is the only
            // difference in shape from the detail action below.
            return Ok(Repository.GetGestaoAbastecimentosList(dataInicial, dataFinal, horarioInicial, horarioFinal, monitorId,
                tipo, pendentes));
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista detalhada de gestão de abastecimentos
    /// </summary>
    /// <returns>Lista detalhada de abastecimentos</returns>
    [AllowAnonymous]
    [HttpGet("getgestaoabastecimentosdetalheslist")]
    public ActionResult GetGestaoAbastecimentosDetalhesList()
    {
        try
        {
            // Same headers and conversions as GetGestaoAbastecimentosList; this action only calls
            // the detail query instead.
            var dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
            var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
            var horarioInicial = Request.Headers.TryGetValue<string>("HorarioInicial");
            var horarioFinal = Request.Headers.TryGetValue<string>("HorarioFinal");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var tipo = Request.Headers.TryGetValue<string>("Tipo");
            var pendentes = Request.Headers.TryGetValue<bool>("Pendentes");

            // The argument order matches the summary list: dates, times, monitor, type, pending
            // flag.
            var list = Repository.GetGestaoAbastecimentosDetalhesList(dataInicial, dataFinal, horarioInicial, horarioFinal, monitorId,
                tipo, pendentes);

            return Ok(list);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }

    /// <summary>
    /// Retorna a lista de autorizações pendentes de venda por período informado
    /// </summary>
    /// <returns>Lista de autorizações pendentes</returns>
    [AllowAnonymous]
    [HttpGet("getporperiodo")]
    public ActionResult GetPorPeriodo()
    {
        try
        {
            // Uses the DataInicial and DataFinal header names, not DataAbertura and
            // DataFechamento.
            var dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
            var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
            var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
            var operadorId = Request.Headers.TryGetValue<string>("OperadorId");

            // The last argument is fixed to null, so callers of this route cannot supply that
            // filter.
            var result = Repository.GetListaPorPeriodo(dataInicial, dataFinal, monitorId, operadorId, null);

            return Ok(result);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }
}
