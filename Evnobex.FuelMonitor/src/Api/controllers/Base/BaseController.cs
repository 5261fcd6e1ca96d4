/*
 * Abstract generic base for entity controllers. It builds its own repository:
 * Activator.CreateInstance makes a new TRepository through the parameterless constructor that the
 * new() constraint requires, each time a derived controller is constructed. It then passes that
 * repository, with the context accessor, to ControllerBase.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.Api.Controllers.Base;

public abstract class BaseController<TEntity, TRepository>(IHttpContextAccessor httpContextAccessor) : ControllerBase<TEntity, TRepository>(httpContextAccessor, Activator.CreateInstance<TRepository>())
	where TEntity : EntityBase
	where TRepository : IRepositoryBase<TEntity>, new() {
}
