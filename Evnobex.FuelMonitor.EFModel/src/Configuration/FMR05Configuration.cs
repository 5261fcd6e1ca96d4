/*
 * Maps PrecoPersonalizado to the fmr05_precopersonalizado table and stores one row per ProdutoId
 * and IdentificadorId pair. Configure declares no relationship to other entities, and the caller
 * must set both key parts.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration;
internal class FMR05Configuration : IEntityTypeConfiguration<PrecoPersonalizado>
{
    public void Configure(EntityTypeBuilder<PrecoPersonalizado> builder)
    {
        builder.ToTable("fmr05_precopersonalizado");

        builder.HasKey(x => new{ x.ProdutoId, x.IdentificadorId});
        
        // CasasDecimais is excluded from the model, so it has no column and is never saved or
        // loaded.
        builder.Ignore(x => x.CasasDecimais);

        builder.Property(x => x.ProdutoId).HasColumnName("fmr05_produtoid").ValueGeneratedNever().IsRequired();
        builder.Property(x => x.IdentificadorId).HasColumnName("fmr05_identificadorid").HasMaxLength(20).ValueGeneratedNever().IsRequired();
        builder.Property(x => x.Nivel).HasColumnName("fmr05_nivel").IsRequired();
        builder.Property(x => x.TipoValor).HasColumnName("fmr05_tipovalor").IsRequired();
        builder.Property(x => x.Valor).HasColumnName("fmr05_valor").HasPrecision(18, 3).IsRequired();
    }
}
