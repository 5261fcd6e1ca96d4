/*
 * Abstract base for controllers whose repository has no entity type parameter. Its protected
 * constructor makes a fresh TRepository with Activator.CreateInstance and hands it, with the
 * context accessor, to ControllerCommom.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;

namespace Evnobex.FuelMonitor.Api.Controllers.Base;

public abstract class CommomController<TRepository> : ControllerCommom<TRepository>
where TRepository : IRepository, new() {
	protected CommomController(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, Activator.CreateInstance<TRepository>()) {
	}
}
