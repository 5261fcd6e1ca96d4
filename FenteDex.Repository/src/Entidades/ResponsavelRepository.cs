/*
 * Repository for entities of type code "RSP". Its AddOrUpdate override passes straight to the base
 * save, so saving behaves as in the shared entity repository.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFModel;

namespace FenteDex.Repository.Entidades
{
    public class ResponsavelRepository
        : EntidadeRepositoryBase<ResponsavelList>
    {
        #region Construtores

        public ResponsavelRepository() 
        : base("RSP") { }

        #endregion

        #region Métodos

        public override object AddOrUpdate(Entidade entity)
        {
            return base.AddOrUpdate(entity);
        }
        #endregion
    }
}
