/*
 * Generic base for API controllers. It builds a new repository with the parameterless constructor
 * and passes it to the library controller base, along with the HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;
using FenteDex.Library.BaseObjects;
using Evnobex.DataTrack.EFModel;

namespace Evnobex.DataTrack.Api.Controllers;

public abstract class BaseController<TEntity, TRepository> : ControllerBase<TEntity, TRepository>
  where TEntity : EntityBase
  where TRepository : IRepositoryBase<TEntity>, new()
{
    public BaseController(IHttpContextAccessor httpContextAccessor)
        : base(httpContextAccessor, new TRepository())
    { 
    }
}
