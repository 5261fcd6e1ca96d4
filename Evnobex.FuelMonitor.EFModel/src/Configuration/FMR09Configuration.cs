/*
 * Maps the Descarga entity onto the fmr09_descargas table and ties each row to one Tanque through
 * a one-to-many relationship. AlturaInicial/AlturaFinal, TemperaturaInicial/TemperaturaFinal and
 * the Volume, Volume20c and VolumeAgua pairs are each stored as an Inicial and a Final column with
 * the same decimal precision. These sit beside the raw StrFull text, the TanqueCodigo, and the
 * movement and sync dates.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR09Configuration : IEntityTypeConfiguration<Descarga>
    {
        public void Configure(EntityTypeBuilder<Descarga> builder)
        {
            builder.ToTable("fmr09_descargas");

            builder.HasKey(x => x.Id);

            // ValueGeneratedOnAdd leaves Id to be generated on insert, so a new Descarga is added
            // without setting it, and EF Core writes the generated value back into the property
            // after SaveChanges.
            builder.Property(x => x.Id)
                .HasColumnName("fmr09_id")
                .ValueGeneratedOnAdd()
                .IsRequired();

            // Precision 18 with scale 3 allows 15 digits before the decimal point and 3 after, for
            // example 123456.789. Every decimal measurement below uses the same setting.
            builder.Property(x => x.AlturaInicial)
                .HasColumnName("fmr09_alturainicial")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.AlturaFinal)
                .HasColumnName("fmr09_alturafinal")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.DataInicial)
                .HasColumnName("fmr09_datainicial")
                .IsRequired();

            builder.Property(x => x.DataFinal)
                .HasColumnName("fmr09_datafinal")
                .IsRequired();

            builder.Property(x => x.DataMovimento)
                .HasColumnName("fmr09_datamovimento")
                .IsRequired();

            // DataSync is the only date column here that may be NULL, so a row can be stored
            // without a sync time while the other three dates must be present.
            builder.Property(x => x.DataSync)
                .HasColumnName("fmr09_datasync")
                .IsRequired(false);

            // IsUnicode(false) stores StrFull as non-Unicode text (varchar on SQL Server), capped
            // at 200. TanqueCodigo below uses the same setting with a cap of 3.
            builder.Property(x => x.StrFull)
                .HasColumnName("fmr09_strfull")
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsRequired();

            builder.Property(x => x.TanqueCodigo)
                .HasColumnName("fmr09_tanquecodigo")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsRequired();

            // TanqueId is stored in a column named fmr08_id. This is the foreign-key column used
            // by the relationship configured at the end of this method.
            builder.Property(x => x.TanqueId)
                .HasColumnName("fmr08_id")
                .IsRequired();

            builder.Property(x => x.TemperaturaInicial)
                .HasColumnName("fmr09_temperaturainicial")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.TemperaturaFinal)
                .HasColumnName("fmr09_temperaturafinal")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.Volume20cInicial)
                .HasColumnName("fmr09_volume20cinicial")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.Volume20cFinal)
                .HasColumnName("fmr09_volume20cfinal")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeAguaInicial)
                .HasColumnName("fmr09_volumeaguainicial")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeAguaFinal)
                .HasColumnName("fmr09_volumeaguafinal")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeInicial)
                .HasColumnName("fmr09_volumeinicial")
                .HasPrecision(18, 3)
                .IsRequired();

            builder.Property(x => x.VolumeFinal)
                .HasColumnName("fmr09_volumefinal")
                .HasPrecision(18, 3)
                .IsRequired();

            // Each Descarga belongs to one Tanque, whose Descargas collection lists them. Because
            // TanqueId is marked required above, the relationship is required.
            builder.HasOne(x => x.Tanque)
                .WithMany(x => x.Descargas)
                .HasForeignKey(x => x.TanqueId);
        }
    }
}
