using System;

namespace FenteDex.EFLibrary.Infrastructure.Interfaces
{
    /// <summary>
    /// Repositório usado pelos controllers (ControllerCommom).
    /// </summary>
    public interface IRepository : IDisposable
    {
    }
}
