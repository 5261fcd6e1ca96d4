/*
 * Maps TPPlanoConta to table tip14_planodecontas with an application-assigned key and required
 * descriptive columns.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP14Configuration : EntityTypeConfiguration<TPPlanoConta>
    {
        public TIP14Configuration()
        {
            ToTable("tip14_planodecontas");
            HasKey(x => new { x.Id });
            // Because of None, the database does not generate Id, so each new row needs its Id set
            // in code.
            Property(x => x.Id).HasColumnName("tip14_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Descricao).HasColumnName("tip14_descricao").HasMaxLength(60).IsRequired();
            // Entidade allows up to 6 characters and GrupoDePC up to 3; both are required.
            Property(x => x.Entidade).HasColumnName("tip14_entidade").HasMaxLength(6).IsRequired();
            Property(x => x.GrupoDePC).HasColumnName("tip14_grupodepc").HasMaxLength(3).IsRequired();
            // TipoIdPadrao is stored in column tip14_padraoid, may be null, and has no
            // relationship configured here.
            Property(x => x.TipoIdPadrao).HasColumnName("tip14_padraoid").IsOptional();
        }
    }
}
