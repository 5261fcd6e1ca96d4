/*
 * Exposes the monitor-control endpoints, every one marked AllowAnonymous. Each endpoint forwards
 * to the MonitoresRepository that BaseController creates, except DoBackup, which goes through the
 * shared SistemaRepository.Instance. Inputs arrive as request headers, as query-string values
 * bound to action parameters, or as a request body for GetStatusPista. Every action uses the same
 * try/catch: the exception is logged and then turned into the response by RespostaErro.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NLog;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Api.Controllers.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using Evnobex.FuelMonitor.Repository;

namespace Evnobex.FuelMonitor.Api.Controllers;

[ApiController]
[Route("api/fuelmonitor/monitores")]
public class MonitoresController(IHttpContextAccessor httpContextAccessor) : BaseController<MonitorCombustivel,MonitoresRepository>(httpContextAccessor) {

	[AllowAnonymous]
	[HttpGet("addabastecimentosfromstr")]
	public ActionResult AddAbastecimentosFromStr(Guid monitorid, string abs) {
		try {
			var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");

			// The monitorid and abs values come from the query string and are passed unchanged to
			// the repository, whose result is returned as the body.
			return Ok(Repository.AddAbastecimentosFromStr(monitorid, abs));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpGet("areyouthere")]
	public ActionResult AreYouThere() {
		try {
			var somenteAtivos = Request.Headers.TryGetValue<bool>("SomenteAtivos");

			// This returns the same monitor listing as GetMonitores, but here the SomenteAtivos
			// header value is passed through.
			return Ok(Repository.GetMonitores(somenteAtivos));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpGet("dobackup")]
	public ActionResult DoBackup() {
		try {
			// The backup runs synchronously inside the request on the shared instance, not on this
			// controller's repository. The fixed success text is sent only if the call returns
			// without throwing.
			SistemaRepository.Instance.DoBackup();

			return Ok("Backup concluído com sucesso!");
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpGet("getmonitores")]
	public ActionResult GetMonitores() {
		try {
			var somenteAtivos = Request.Headers.TryGetValue<bool>("SomenteAtivos");

			return Ok(Repository.GetMonitores(true));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpGet("getnextcode")]
	public ActionResult GetNextCode() {
		try {
			return Ok(Repository.GetNextCode());
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpGet("getprotocolos")]
	public ActionResult GetProtocolos() {
		try {
			return Ok(Repository.GetProtocolos());
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("handlebuffer")]
	public ActionResult HandleBuffer() {
		try {
			var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");
			// Both headers are parsed by type, with MonitorId as a Guid and Value as a bool,
			// before the repository decides what to do with them.
			var value = Request.Headers.TryGetValue<bool>("Value");

			return Ok(Repository.HandleBuffer(monitorId, value));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("handleabsignorados")]
	public ActionResult HandleAbsIgnorados(Guid monitorid) {
		try {
			return Ok(Repository.HandleAbsIgnorados(monitorid));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("handlevppabastecimento")]
	public ActionResult HandleVPPAbastecimento() {
		try {
			// The fuel-dispensing record is identified by a long id, while the action and
			// identifier are passed to the repository as raw strings.
			var abastecimentoId = Request.Headers.TryGetValue<long>("AbastecimentoId");
			var acao = Request.Headers.TryGetValue<string>("Acao");
			var identificador = Request.Headers.TryGetValue<string>("Identificador");
			var monitorId = Request.Headers.TryGetValue<Guid>("MonitorId");

			return Ok(Repository.HandleVPPAbastecimento(monitorId, abastecimentoId, acao, identificador));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("startmonitors")]
	public ActionResult StartMonitors() {
		try {
			// Returns an empty 200 once the repository call completes; a thrown exception goes to
			// the error path instead.
			Repository.StartMonitors(false);

			return Ok();
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("getstatuspista")]
	public ActionResult GetStatusPista(MonitorInfo monitor) {
		try {
			return Ok(Repository.GetStatusPista(monitor));
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

	[AllowAnonymous]
	[HttpPost("stopmonitors")]
	public ActionResult StopMonitors() {
		try {
			Repository.StopMonitors();

			return Ok();
		}
		catch (Exception ex) {
			Logger.Error(ex);

			return RespostaErro(ex);
		}
	}

}
