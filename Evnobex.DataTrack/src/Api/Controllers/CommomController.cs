/*
 * Controller base for a repository with no entity type. Each controller instance creates its own
 * TRepository and passes it to the library base.
 */
using Microsoft.AspNetCore.Http;
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;

namespace Evnobex.DataTrack.Api.Controllers;

public abstract class CommomController<TRepository> : ControllerCommom<TRepository>
    where TRepository : IRepository, new()
{
    protected CommomController(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, new TRepository())
    {
    }
}
