using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Classe base para a estrutura do REST.
    /// </summary>
    public abstract class EntityBase : IEntityBase
    {
    }
}
