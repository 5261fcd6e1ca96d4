/*
 * Serves custom prices. One endpoint lists identifiers for a monitor and product, both taken from
 * headers. The other takes a JSON list of prices and stores each item through AddOrUpdate.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Api.Controllers.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/precospersonalizados")]
public class PrecosPersonalizadosController(IHttpContextAccessor httpContextAccessor) : BaseController<PrecoPersonalizado,PrecoPersonalizadoRepository>(httpContextAccessor) {

	[AllowAnonymous]
	[HttpGet("getidentificadoresvp")]
	public ActionResult GetIdentificadoresVP() {
		try {
			// Unlike the other controllers, this one reads MonitorId as a string, not as a Guid.
			var monitorId = Request.Headers.TryGetValue<string>("MonitorId");
			var produtoId = Request.Headers.TryGetValue<int>("ProdutoId");

			// A product id of zero or less is rejected by throwing, and the catch below turns that
			// into the error response.
			if(produtoId <= 0)
				throw new Exception("É necessário informar um produto válido!");

			return Ok(Repository.GetIdentificadoresVPP(monitorId, produtoId));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}
	[AllowAnonymous]
	[HttpPost("postprecos")]
	public ActionResult PostPrecos([FromBody] List<PrecoPersonalizado> data) {

		try {
			// Items are stored one at a time. If one throws, the loop stops, the items before it
			// have already gone to AddOrUpdate, and the ones after it are never sent.
			foreach(var preco in data)
				Repository.AddOrUpdate(preco);

			return Ok();
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}
}
