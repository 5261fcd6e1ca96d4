/*
 * Maps the AbastecimentoIgnorado entity onto the fmr11_abastecimentosignorados table and
 * configures three columns: a generated Id, Motivo and the raw StrFull text.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR11Configuration : IEntityTypeConfiguration<AbastecimentoIgnorado>
    {
        public void Configure(EntityTypeBuilder<AbastecimentoIgnorado> builder)
        {
            builder.ToTable("fmr11_abastecimentosignorados");

            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id)
                .HasColumnName("fmr11_id")
                .ValueGeneratedOnAdd()
                .IsRequired();

            // Motivo and StrFull are both required non-Unicode text capped at 200, so a row cannot
            // be saved with either one null.
            builder.Property(x => x.Motivo)
                .HasColumnName("fmr11_motivo")
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsRequired();

            builder.Property(x => x.StrFull)
                .HasColumnName("fmr11_strfull")
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsRequired();
        }
    }
}
