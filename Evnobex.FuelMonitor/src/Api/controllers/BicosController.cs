/*
 * Reports, for the monitor named in the MonitorId header, each bico's status as a map from
 * formatted Id to whether Status is -1; failures are logged and returned through RespostaErro.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;
using Evnobex.FuelMonitor.Api.Controllers.Base;
using FenteDex.EFLibrary.Infrastructure.Controller;
using Microsoft.AspNetCore.OData.Query;
using System;
using System.Linq;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/bicos")]
public class BicosController(IHttpContextAccessor httpContextAccessor) : BaseController<Bico, BicosRepository>(httpContextAccessor)
{
    [AllowAnonymous]
    [HttpGet("getstatusbicos")]
    public ActionResult GetMonitores()
    {
        try
        {
            var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");
            // Format "000" pads an integer Id to three digits (7 becomes "007"); duplicate keys
            // make ToDictionary throw into the catch below.
            var response = Repository.GetBicos(monitorId, "").ToDictionary(a => a.Id.ToString("000"), a => a.Status == -1);
            return Ok(response);
        }
        catch (Exception exception)
        {
            Logger.Error(exception);
            return RespostaErro(exception);
        }
    }
}
