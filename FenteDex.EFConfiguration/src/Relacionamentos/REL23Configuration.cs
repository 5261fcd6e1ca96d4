/*
 * Maps the join between Bico and PDVParametro onto rel23_cad06xcmb02, keyed by the pair so that
 * each combination appears once.
 */
using FenteDex.BaseModels.Relacionamentos;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL23Configuration : EntityTypeConfiguration<REL23_CAD06XCMB02>
    {
        public REL23Configuration()
        {
            ToTable("rel23_cad06xcmb02");
            HasKey(x => new { x.BicoId, x.PDVParametroId });

            Property(x => x.BicoId)
                .HasColumnName("cmb02_id")
                .IsRequired();

            Property(x => x.PDVParametroId)
                .HasColumnName("cad06_id")
                .IsRequired();

            HasRequired(x => x.Bico)
                .WithMany(x => x.PDVParametros)
                .HasForeignKey(x => x.BicoId)
                .WillCascadeOnDelete(false); // "NO ACTION"

            // Unlike the Bico side, this relationship has no cascade setting, so EF6 conventions
            // decide. By default a required one-to-many relationship cascades, so deleting a
            // PDVParametro would remove its rows here.
            HasRequired(x => x.PDVParametro)
                .WithMany(x => x.Bicos)
                .HasForeignKey(x => x.PDVParametroId);
        }
    }
}
