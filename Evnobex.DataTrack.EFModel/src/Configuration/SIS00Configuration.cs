/*
 * Maps InformacaoDoSistema onto sis00_informacoesdosistema. The key is never generated, so callers
 * must assign Id themselves. The queue URL and both version strings are optional, bounded,
 * non-Unicode columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;

internal class SIS00Configuration : IEntityTypeConfiguration<InformacaoDoSistema>
{
    public void Configure(EntityTypeBuilder<InformacaoDoSistema> builder)
    {
        builder.ToTable("sis00_informacoesdosistema");
        builder.HasKey(x => x.Id);

        // With no generation, inserting two rows with the same Id is rejected as a duplicate key.
        builder.Property(x => x.Id).HasColumnName("sis00_id").ValueGeneratedNever().IsRequired(true);
        builder.Property(x => x.MQUrl).HasColumnName("sis00_mqurl").IsRequired(false).HasMaxLength(200).IsUnicode(false);
        builder.Property(x => x.VersaoDb).HasColumnName("sis00_versaodb").IsRequired(false).HasMaxLength(20).IsUnicode(false);
        builder.Property(x => x.VersaoSistema).HasColumnName("sis00_versaosistema").IsRequired(false).HasMaxLength(20).IsUnicode(false);
    }
}
