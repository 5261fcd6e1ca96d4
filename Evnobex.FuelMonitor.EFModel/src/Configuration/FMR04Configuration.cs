/*
 * Maps Bico to the fmr04_bicos table. Each row belongs to one MonitorCombustivel and is keyed by
 * its own Id together with MonitorId. Neither key part is generated by the database, so callers
 * must assign both before inserting. The other columns hold codes, scale settings, running totals,
 * three per-level prices and optional PP settings. The relationship at the end reuses MonitorId as
 * the foreign key behind MonitorCombustivel.Bicos.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration;
internal class FMR04Configuration : IEntityTypeConfiguration<Bico>
{
    public void Configure(EntityTypeBuilder<Bico> builder)
    {
        builder.ToTable("fmr04_bicos");

        // With a composite key, Id only has to be unique within one monitor, so monitors 1 and 2
        // can each have a Bico with Id 1.
        builder.HasKey(x => new { x.Id, x.MonitorId });

        // ValueGeneratedNever stops EF from expecting a database-generated value, so Id is saved
        // as whatever the property holds.
        builder.Property(x => x.Id).HasColumnName("fmr04_id").ValueGeneratedNever().IsRequired();
        builder.Property(x => x.MonitorId).HasColumnName("fmr02_id").ValueGeneratedNever().IsRequired();
        builder.Property(x => x.CodigoMonitor).HasColumnName("fmr04_codigo").HasMaxLength(3).IsUnicode(false).IsRequired();
        builder.Property(x => x.Desativado).HasColumnName("fmr04_desativado").IsRequired();
        builder.Property(x => x.Descricao).HasColumnName("fmr04_descricao").HasMaxLength(120).IsUnicode(false).IsRequired();
        builder.Property(x => x.EscalaQuantidade).HasColumnName("fmr04_escalaquantidade").IsRequired();
        builder.Property(x => x.EscalaValorUnitario).HasColumnName("fmr04_escalavalorunitario").IsRequired();
        builder.Property(x => x.Numero).HasColumnName("fmr04_numero").HasMaxLength(3).IsUnicode(false).IsRequired();
        builder.Property(x => x.PPAtivo).HasColumnName("fmr04_ppativo").IsRequired();
        // PPAtivacao and PPTimeOut are the only optional columns here; every other column is
        // required.
        builder.Property(x => x.PPAtivacao).HasColumnName("fmr04_ppativacao").IsRequired(false);
        builder.Property(x => x.PPTimeOut).HasColumnName("fmr04_pptimeout").IsRequired(false);
        builder.Property(x => x.ProdutoId).HasColumnName("fmr04_produtoid").IsRequired();
        builder.Property(x => x.Status).HasColumnName("fmr04_status").IsRequired();
        builder.Property(x => x.TotalQuantidade).HasColumnName("fmr04_totalquantidade").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.TotalValor).HasColumnName("fmr04_totalvalor").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.UltimaQuantidade).HasColumnName("fmr04_ultimaquantidade").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.UltimoValor).HasColumnName("fmr04_ultimovalor").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.ValorLitro_Nivel0).HasColumnName("fmr04_valor_nivel0").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.ValorLitro_Nivel1).HasColumnName("fmr04_valor_nivel1").HasPrecision(18, 3).IsRequired();
        builder.Property(x => x.ValorLitro_Nivel2).HasColumnName("fmr04_valor_nivel2").HasPrecision(18, 3).IsRequired();

        builder.HasOne(x => x.Monitor)
            .WithMany(x => x.Bicos)
            .HasForeignKey(x => x.MonitorId);
    }
}
