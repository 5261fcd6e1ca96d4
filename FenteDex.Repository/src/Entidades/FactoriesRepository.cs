/*
 * Repository for entities of type code "FAC"; listing and saving come from the shared entity
 * repository base.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;

namespace FenteDex.Repository.Entidades
{
    public class FactoriesRepository
        : EntidadeRepositoryBase<FactoryList>
    {
        #region Construtores

        public FactoriesRepository() 
        : base("FAC") { }

        #endregion


    }
}
