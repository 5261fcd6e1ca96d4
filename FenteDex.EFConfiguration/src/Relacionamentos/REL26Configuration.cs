/*
 * Maps rel26_difal, which stores one required Aliquota for each ordered pair of IdOrigem and
 * IdDestino. Those ids reference EstadoOrigem and EstadoDestino.
 */
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Extensions;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL26Configuration : EntityTypeConfiguration<REL26_DIFAL>
    {
        public REL26Configuration()
        {
            ToTable("rel26_difal");
            // The pair is ordered: origin 1 with destination 2 and origin 2 with destination 1 are
            // separate rows and can hold different values.
            HasKey(x => new { x.IdDestino, x.IdOrigem });

            Property(x => x.IdDestino)
                .HasColumnName("aux03_iddestino")
                .IsRequired();

            Property(x => x.IdOrigem)
                .HasColumnName("aux03_idorigem")
                .IsRequired();

            // Precision and scale come from the HasPercentualPrecision extension in
            // FenteDex.EFLibrary.Extensions.
            Property(x => x.Aliquota)
                .HasPercentualPrecision()
                .HasColumnName("rel26_aliquota")
                .IsRequired();

            // Only the origin side exposes a collection (AliquotasDifal). Neither side cascades,
            // so a referenced row still used here cannot be deleted.
            HasRequired(x => x.EstadoDestino)
                .WithMany()
                .HasForeignKey(x => x.IdDestino)
                .WillCascadeOnDelete(false); // NO ACTION

            HasRequired(x => x.EstadoOrigem)
                .WithMany(x => x.AliquotasDifal)
                .HasForeignKey(x => x.IdOrigem)
                .WillCascadeOnDelete(false); // NO ACTION
        }
    }
}
