/*
 * Maps the Medicao entity onto the fmr10_medicoes table and links each row to one Tanque through
 * TanqueId. It stores single readings (AlturaAgua, AlturaProduto, Temperatura and the four Volume
 * columns) with the same decimal precision. It also holds the raw StrFull text, the tank code, the
 * movement and sync dates, and the PrimeiraLeitura flag.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR10Configuration : IEntityTypeConfiguration<Medicao>
    {
        public void Configure(EntityTypeBuilder<Medicao> builder)
        {
            builder.ToTable("fmr10_medicoes");

            builder.HasKey(x => x.Id);

            // Id is generated on insert, so callers leave it unset when adding a Medicao.
            builder.Property(x => x.Id)
                .HasColumnName("fmr10_id")
                .ValueGeneratedOnAdd()
                .IsRequired();

            // Precision 18 with scale 3 keeps three decimal places and up to 15 digits before the
            // point, for example 1234.567. Every decimal column in this table shares this setting.
            builder.Property(x => x.AlturaAgua)
                .HasColumnName("fmr10_alturaagua")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.AlturaProduto)
                .HasColumnName("fmr10_alturaproduto")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.DataMovimento)
                .HasColumnName("fmr10_datamovimento")
                .IsRequired();

            builder.Property(x => x.DataSync)
                .HasColumnName("fmr10_datasync")
                .IsRequired(false);

            builder.Property(x => x.StrFull)
                .HasColumnName("fmr10_strfull")
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsRequired();

            builder.Property(x => x.TanqueCodigo)
                .HasColumnName("fmr10_tanquecodigo")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsRequired();

            // The foreign-key column is named fmr08_id, as in the Descarga mapping, so both tables
            // reach a tank through a column of that name.
            builder.Property(x => x.TanqueId)
                .HasColumnName("fmr08_id")
                .IsRequired();

            builder.Property(x => x.Temperatura)
                .HasColumnName("fmr10_temperatura")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.Volume)
                .HasColumnName("fmr10_volume")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.Volume20c)
                .HasColumnName("fmr10_volume20c")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeAgua)
                .HasColumnName("fmr10_volumeagua")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeComplementar)
                .HasColumnName("fmr10_volumecomplementar")
                .HasPrecision(18, 3)
                .IsRequired();

            // HasDefaultValue(false) sets a database default. When the property holds false, the
            // CLR default for a bool, EF Core leaves the column out of the INSERT and the database
            // supplies false, so the stored value is the same either way.
            builder.Property(x => x.PrimeiraLeitura)
                .HasColumnName("fmr10_primeiraleitura")
                .HasDefaultValue(false)
                .IsRequired();

            // One Tanque has many Medicoes, in the same way as the Descargas relationship in
            // FMR09Configuration.
            builder.HasOne(x => x.Tanque)
                .WithMany(x => x.Medicoes)
                .HasForeignKey(x => x.TanqueId);
        }
    }
}
