/*
 * Empty abstract layer over ControllerCommom that requires the repository to be an IRepository
 * with a parameterless constructor.
 */
using FenteDex.EFLibrary.Infrastructure.Controller;
using FenteDex.EFLibrary.Infrastructure.Interfaces;

namespace FenteDex.Controllers
{
    public abstract class CommomController<TRepository> : ControllerCommom<TRepository>
        where TRepository : IRepository, new()
    {

    }
}
