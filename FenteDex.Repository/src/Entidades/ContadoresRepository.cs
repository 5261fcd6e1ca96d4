/*
 * Stores counter entities under the type code "CTD" through the shared entity repository. Before
 * each save it folds the entity's single current address (Endereco) into its address list, so the
 * base save finds it there.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFModel;
using System.Linq;
using Dapper;

namespace FenteDex.Repository.Entidades
{
    public class ContadoresRepository : EntidadeRepositoryBase<ContadorList>
    {
        #region Construtores

        public ContadoresRepository()
        : base("CTD") { }
        #endregion

        #region Métodos
        public override object AddOrUpdate(Entidade entity)
        {
            if(entity.Enderecos == null)
            {
                entity.Enderecos = new System.Collections.Generic.List<FenteDex.BaseModels.Cadastros.Endereco>();
            } 
            // An earlier entry with the same Id as the current address is dropped first. Saving
            // [A(1), B(2)] with a new A'(1) yields [B, A'] rather than two entries for Id 1.
            if (entity.Enderecos.Any())
            {
                var _endereco  = entity
                                .Enderecos
                                .FirstOrDefault(x => x.Id == entity.Endereco.Id);
                
                if(_endereco != null)
                 entity.Enderecos.Remove(_endereco);
                
            }
            // The current address is always appended last, even when the list started out null or
            // empty.
            entity.Enderecos.Add(entity.Endereco);
            return base.AddOrUpdate(entity);
        }

       
        #endregion

    }
}
