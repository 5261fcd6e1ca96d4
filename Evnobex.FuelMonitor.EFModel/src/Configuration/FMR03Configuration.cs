/*
 * Maps Abastecimento to the fmr03_abastecimentos table and ties each row to one MonitorCombustivel
 * through MonitorId, whose inverse collection is MonitorCombustivel.Abastecimentos. Quantities and
 * prices are fixed-point decimals, and a few text fields are optional. The key is generated by the
 * database on insert.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration;
internal class FMR03Configuration : IEntityTypeConfiguration<Abastecimento>
{
    public void Configure(EntityTypeBuilder<Abastecimento> builder)
    {
        builder.ToTable("fmr03_abastecimentos");

        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id).HasColumnName("fmr03_id").ValueGeneratedOnAdd().IsRequired();
        builder.Property(x => x.BicoCodigo).HasColumnName("fmr03_bicocodigo").HasMaxLength(3).IsUnicode(false).IsRequired();
        builder.Property(x => x.DataMovimento).HasColumnName("fmr03_datamovimento").IsRequired();
        // Precision (18, 3) allows 18 digits with 3 after the point, so values up to
        // 999999999999999.999 fit.
        builder.Property(x => x.EncerranteFinal).HasColumnName("fmr03_encerrantefinal").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.EncerranteInicial).HasColumnName("fmr03_encerranteincial").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.IdentFid1).HasColumnName("fmr03_identfid1").HasMaxLength(20).IsUnicode(false).IsRequired();
        // IdentFid2 may be null, while IdentFid1 above is required, so a row can store IdentFid1
        // alone.
        builder.Property(x => x.IdentFid2).HasColumnName("fmr03_identfid2").HasMaxLength(20).IsUnicode(false).IsRequired(false);
        // MonitorId maps to fmr02_id, the monitor table's key column name, and is the foreign key
        // configured at the end of Configure.
        builder.Property(x => x.MonitorId).HasColumnName("fmr02_id").IsRequired();
        builder.Property(x => x.Quantidade).HasColumnName("fmr03_quantidade").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.StrFull).HasColumnName("fmr03_strfull").HasMaxLength(200).IsUnicode(false).IsRequired();
        builder.Property(x => x.TipoUso).HasColumnName("fmr03_tipouso").HasMaxLength(3).IsUnicode(false).IsRequired(false);
        // ValorTotal keeps 2 decimal places, whereas the quantity, the encerrante readings and the
        // unit prices keep 3.
        builder.Property(x => x.ValorTotal).HasColumnName("fmr03_valortotal").HasPrecision(18, 2).IsRequired();
        builder.Property(x => x.ValorUntiario).HasColumnName("fmr03_valorunitario").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.ValorUnitarioOriginal).HasColumnName("fmr03_valorunitariooriginal").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.VinculoInfo).HasColumnName("fmr03_vinculoinfo").HasMaxLength(60).IsUnicode(false).IsRequired(false);

        builder.HasOne(x => x.Monitor)
            .WithMany(x => x.Abastecimentos)
            .HasForeignKey(x => x.MonitorId);
    }
}
