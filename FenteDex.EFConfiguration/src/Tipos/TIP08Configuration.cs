/*
 * Maps TPVeiculo to table tip08_veiculos and links each vehicle type to its FabricantesVeiculo.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP08Configuration : EntityTypeConfiguration<TPVeiculo>
    {
        public TIP08Configuration()
        {
            ToTable("tip08_veiculos");
            HasKey(x => new { x.Id });
            // The Id has no length limit and is not generated by the database, so the application
            // assigns it before insert.
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("tip08_id").IsRequired();
            Property(x => x.Nome).HasColumnName("tip08_nome").HasMaxLength(45).IsRequired();
            Property(x => x.Sistema).HasColumnName("tip08_sistema").IsRequired();
            
            // Each FabricantesVeiculo row must carry a TipoId; deletes do not cascade, so a
            // referenced vehicle type cannot be deleted.
            HasMany(x => x.FabricantesVeiculo).WithRequired(x => x.TipoVeiculo).HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);
        }
    }
}
