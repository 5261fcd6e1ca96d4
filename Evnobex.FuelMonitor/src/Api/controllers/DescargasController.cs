/*
 * Lists the discharges of one tank under one monitor whose start and end dates fall inside a
 * range, with all four filter values read from request headers rather than the query string.
 * Exceptions are logged and answered through RespostaErro.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;
using Evnobex.FuelMonitor.Api.Controllers.Base;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/descargas")]
public class DescargasController(IHttpContextAccessor httpContextAccessor) : BaseController<Descarga, DescargasRepository>(httpContextAccessor)
{
    [AllowAnonymous]
    [HttpGet("getmedicoeslist")]
    public ActionResult GetMedicoesList()
    {
        try
        {
            var dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
            var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
            var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");
            var tanqueId = Request.Headers.TryGetValue<Guid>("TanqueId");

            // Only the stored timestamps are truncated to their date, so both bounds are inclusive
            // by day, while a header value carrying a time of day is compared as is.
            var medicoes = Repository.Get(a => a.Tanque.MonitorId == monitorId
                && a.TanqueId == tanqueId
                && a.DataInicial.Date >= dataInicial
                && a.DataFinal.Date <= dataFinal);

            return Ok(medicoes);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }
}
