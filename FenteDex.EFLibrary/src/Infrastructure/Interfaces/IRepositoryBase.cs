using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.EFLibrary.Infrastructure.Interfaces
{
    /// <summary>
    /// Repositório de uma entidade, com as operações que o ControllerBase expõe.
    /// </summary>
    public interface IRepositoryBase<TEntity> : IRepository
        where TEntity : EntityBase
    {
        object AddOrUpdate(TEntity entity);

        bool CheckValueExists<T>(string query, params object[] args) where T : EntityBase;

        bool Delete(string id);

        TEntity DtkHandlePayload(string payload);

        object Search(Guid? empresaid, params object[] keyValues);
    }
}
