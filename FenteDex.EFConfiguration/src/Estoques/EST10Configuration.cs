/*
 * Maps SaldoVolume to est10_saldosvolumes as one balance row per volume per date, keyed by Data
 * and VolumeId together. Each row records the initial and final balances and the total entries and
 * exits for its volume. Each row also links to its EstoqueVolume, which lists these rows as
 * SaldosVolume.
 */
using FenteDex.BaseModels.Estoques;
using FenteDex.EFLibrary.Extensions;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Estoques
{

    public class EST10Configuration : EntityTypeConfiguration<SaldoVolume>
    {
        public EST10Configuration()
        {
            ToTable("est10_saldosvolumes");

            // Composite key: saving a second balance for the same volume and the same Data
            // collides with the existing row.
            HasKey(x => new { x.Data, x.VolumeId });

            Property(x => x.Data)
                .HasColumnName("est10_data")
                .IsRequired();

            // None, because VolumeId is copied from the volume's key rather than generated, and
            // the column reuses the est09_id name of that table's key.
            Property(x => x.VolumeId)
                .HasColumnName("est09_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.DashStamp)
                .HasColumnName("est10_dashstamp")
                .HasMaxLength(Length.DashStamp)
                .IsOptional();

            Property(x => x.SaldoInicial)
                .HasColumnName("est10_saldoinicial")
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.SaldoFinal)
                .HasColumnName("est10_saldofinal")
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.TotalEntradas)
                .HasColumnName("est10_totalentradas")
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.TotalSaidas)
                .HasColumnName("est10_totalsaidas")
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.Partida)
                .HasColumnName("est10_partida")
                .IsRequired();

            HasRequired(x => x.EstoqueVolume)
                .WithMany(x => x.SaldosVolume)
                .HasForeignKey(x => x.VolumeId)
                .WillCascadeOnDelete(false);
        }
    }
}
