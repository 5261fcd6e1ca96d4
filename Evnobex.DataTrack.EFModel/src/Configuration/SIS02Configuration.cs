/*
 * Maps MapeamentoIntegracaoPK onto sis02_mapeamentosintegracaopks. Each row pairs a publisher-side
 * value and type with the matching subscriber-side value and type, and every column is required.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;


internal class SIS02Configuration : IEntityTypeConfiguration<MapeamentoIntegracaoPK>
{
    public void Configure(EntityTypeBuilder<MapeamentoIntegracaoPK> builder)
    {
        builder.ToTable("sis02_mapeamentosintegracaopks");
        // The key of subscriber, mapping and publisher value allows only one subscriber-side value
        // per publisher value within a given mapping and subscriber.
        builder.HasKey(x => new { x.AssinanteId, x.MapeamentoId, x.ValorNoPublicador });

        builder.Property(x => x.MapeamentoId).HasColumnName("sis01_id").IsRequired(true).HasMaxLength(10);
        builder.Property(x => x.ValorNoPublicador).HasColumnName("sis02_valornopublicador").IsRequired(true).HasMaxLength(45);
        builder.Property(x => x.AssinanteId).HasColumnName("sis03_id").IsRequired(true);
        builder.Property(x => x.TipoNoAssinante).HasColumnName("sis02_tiponoassinante").IsRequired(true).HasMaxLength(15);
        builder.Property(x => x.TipoNoPublicador).HasColumnName("sis02_tiponopublicador").IsRequired(true).HasMaxLength(15);
        builder.Property(x => x.ValorNoAssinante).HasColumnName("sis02_valornoassinante").IsRequired(true).HasMaxLength(45);
    }
}
