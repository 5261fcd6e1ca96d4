/*
 * Exposes log data behind authorization: dates available for a prefix, the entries of one date,
 * and all log sources, plus a password check that issues a token. Every action turns an exception
 * into a Problem response carrying only its message, without logging it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using Evnobex.FuelMonitor.Repository;
using Evnobex.FuelMonitor.Api.Controllers.Base;

namespace Evnobex.FuelMonitor.Api.Controllers;

[Route("api/fuelmonitor/logs")]
[ApiController]
public class LogController(IHttpContextAccessor httpContextAccessor)
    : CommomController<LogRepository>(httpContextAccessor)
{
    [Authorize]
    [HttpGet]
    public ActionResult<IEnumerable<DateTime>> Get([FromQuery] string prefix)
    {
        try
        {
            var items = Repository.GetDateTimes(prefix);
            return Ok(items);
        }
        catch (Exception ex)
        {
            return Problem(ex.Message);
        }
    }

    /// <summary>
    /// The date route segment is bound to a DateTime by model binding, and prefix comes from the
    /// query string.
    /// </summary>
    [Authorize]
    [HttpGet("{date}")]
    public ActionResult GetByDate(DateTime date, [FromQuery] string prefix)
    {
        try
        {
            var items = Repository.GetByDateTime(date, prefix);
            return Ok(items);
        }
        catch (Exception ex)
        {
            return Problem(ex.Message);
        }
    }

    [Authorize]
    [HttpGet("all")]
    public ActionResult<IEnumerable<LogSource>> GetAll()
    {
        try
        {
            var items = Repository.GetAll();
            return Ok(items);
        }
        catch (Exception ex)
        {
            return Problem(ex.Message);
        }
    }

    /// <summary>
    /// This action has no Authorize attribute; GenerateToken runs only once Authenticate returns
    /// true, and the token is sent back wrapped in a token property.
    /// </summary>
    [HttpPost("authenticate")]
    public ActionResult<string> Authenticate([FromBody] LogAuth auth)
    {
        try
        {
            var success = Repository.Authenticate(auth);

            if (!success)
            {
                return Unauthorized(new { message = "Senha invalida" });
            }

            var token = Repository.GenerateToken();

            return Ok(new { token });
        }
        catch (Exception ex)
        {
            return Problem(ex.Message);
        }
    }
}
