/*
 * Repository for entities of type code "TER", relying on the shared entity repository base for
 * listing and saving.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFModel;

namespace FenteDex.Repository.Entidades
{
    public class TerceiroRepository : EntidadeRepositoryBase<TerceiroList>
    {
        #region Construtores

        public TerceiroRepository() : base("TER") { }
        #endregion
    }
}
