/*
 * Exposes one anonymous GET endpoint that lists measurements for a monitor's tank within a date
 * range. All of its filter values are read from request headers rather than the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Api.Controllers.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/medicoes")]
public class MedicoesController(IHttpContextAccessor httpContextAccessor) : BaseController<Medicao,MedicoesRepository>(httpContextAccessor) {

	[AllowAnonymous]
	[HttpGet("getmedicoeslist")]

	public ActionResult GetMedicoesList() {
		try {
			var dataInicial = Request.Headers.TryGetValue<DateTime>("DataInicial");
			var dataFinal = Request.Headers.TryGetValue<DateTime>("DataFinal");
			var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");
			var tanqueId = Request.Headers.TryGetValue<Guid>("TanqueId");

			// Only the date part of DataMovimento is compared, so a range from day 1 to day 3
			// includes a record stamped late on day 3. The record's tank must also belong to the
			// given monitor.
			return Ok(Repository.Get(a => a.Tanque.MonitorId == monitorId && a.TanqueId == tanqueId && a.DataMovimento.Date >= dataInicial && a.DataMovimento.Date <= dataFinal));
		}
		catch (Exception ex) {
			// Any failure, including a header parse error thrown by TryGetValue, is logged and
			// answered through RespostaErro.
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}
}
