/*
 * Two abstract bases tie the FenteDex generic repositories, entity-typed and common, to the
 * ModelDb context. Each repository instance builds its own ModelDb. The parameterless constructors
 * give it an empty service provider, and the other constructors pass in the caller's provider.
 */
using Microsoft.Extensions.DependencyInjection;
using FenteDex.EFLibrary.Infrastructure.Repository;
using Evnobex.DataTrack.EFModel;

namespace Evnobex.DataTrack.Repository.Base
{
    public abstract class RepositoryBase<TEntity> : BaseRepository<TEntity, ModelDb>
        where TEntity : FenteDex.Library.BaseObjects.EntityBase
    {
        /// <summary>
        /// An empty ServiceCollection is built here, so ModelDb gets a provider with no
        /// registrations.
        /// </summary>
        protected RepositoryBase() : base(new ModelDb(new ServiceCollection().BuildServiceProvider()))
        {
        }
        protected RepositoryBase(IServiceProvider serviceprovider) : base(new ModelDb(serviceprovider))
        {
        }
    }

    public abstract class RepositoryCommom : CommomRepository<ModelDb>
    {
        protected RepositoryCommom() : base(new ModelDb(new ServiceCollection().BuildServiceProvider()))
        {
        }
        protected RepositoryCommom(IServiceProvider serviceprovider) : base(new ModelDb(serviceprovider))
        {
        }
    }
}
