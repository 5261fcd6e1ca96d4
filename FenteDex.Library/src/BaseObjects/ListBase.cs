using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Classe pai para todas as listas ListBase
    /// </summary>
    public abstract class ListBase : IListBase
    {
    }
}
