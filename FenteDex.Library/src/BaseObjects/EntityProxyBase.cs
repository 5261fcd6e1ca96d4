using FenteDex.Library.Interfaces;
using System;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Classe Base do Proxy
    /// </summary>
    public class EntityProxyBase : IEntityProxyBase
    {
        public EntityBase ToEntity() => throw new NotImplementedException();
    }
}
