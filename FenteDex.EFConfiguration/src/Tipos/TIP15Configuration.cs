/*
 * Maps TPNegociacoesAD to table tip15_negociacaoad, keyed by a required string Id of at most 3
 * characters and holding a required Descricao.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP15Configuration : EntityTypeConfiguration<TPNegociacoesAD>
    {
        public TIP15Configuration()
        {
            ToTable("tip15_negociacaoad");
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("tip15_id").HasMaxLength(3).IsRequired();
            // The description is limited to 35 characters.
            Property(x => x.Descricao).HasColumnName("tip15_descricao").HasMaxLength(35).IsRequired();
        }
    }
}
