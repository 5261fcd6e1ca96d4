/*
 * Exposes one anonymous GET endpoint, routed as getinventariofisico. It returns the tanks of the
 * monitor named in the MonitorId header.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Api.Controllers.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/tanques")]
public class TanquesController(IHttpContextAccessor httpContextAccessor) : BaseController<Tanque,TanquesRepository>(httpContextAccessor) {
	[AllowAnonymous]
	[HttpGet("getinventariofisico")]
	public ActionResult GetInventario() {
		try {
			var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");

			// Only the monitor id comes from the request; the second argument to GetTanques is
			// always an empty string.
			var items = Repository.GetTanques(monitorId, "");

			return Ok(items);
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}
}
