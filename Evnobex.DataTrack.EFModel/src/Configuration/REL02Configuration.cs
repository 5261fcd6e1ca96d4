/*
 * Maps REL02_SIS01XSIS03 onto rel02_sis01xsis03. Its composite key of MapeamentoId and
 * SubscriberId means each mapping and subscriber pair appears once, and the key parts reuse the
 * sis01_id and sis03_id column names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using Evnobex.DataTrack.EFModel.Data.Relacionamentos;

namespace Evnobex.DataTrack.EFModel.Configuration;


internal class REL02Configuration : IEntityTypeConfiguration<REL02_SIS01XSIS03>
{
    public void Configure(EntityTypeBuilder<REL02_SIS01XSIS03> builder)
    {
        builder.ToTable("rel02_sis01xsis03");
        // A second row for the same mapping and subscriber pair is rejected as a duplicate key.
        builder.HasKey(x => new { x.MapeamentoId, x.SubscriberId });

        builder.Property(x => x.MapeamentoId).HasColumnName("sis01_id").IsRequired(true).HasMaxLength(10);
        builder.Property(x => x.SubscriberId).HasColumnName("sis03_id").IsRequired(true).HasMaxLength(40);
        builder.Property(x => x.DataCarga).HasColumnName("sis01_cargainicialordem").IsRequired(true);
        builder.Property(x => x.QuantidadeCarga).HasColumnName("rel02_cargainicialquantidade").IsRequired(true);
        builder.Property(x => x.Status).HasColumnName("rel02_status").IsRequired(true).HasMaxLength(700);
    }
}
