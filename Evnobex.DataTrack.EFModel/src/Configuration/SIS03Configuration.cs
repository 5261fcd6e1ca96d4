/*
 * Maps the Subscriber entity onto table sis03_assinantes for Entity Framework Core, naming each
 * column and setting string length limits; every mapped property is required.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.DataTrack.EFModel.Configuration;
using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;

internal class SIS03Configuration : IEntityTypeConfiguration<Subscriber>
{
    public void Configure(EntityTypeBuilder<Subscriber> builder)
    {
        builder.ToTable("sis03_assinantes");
        // The anonymous object holds only Id, so the key is the single column sis03_id.
        builder.HasKey(x => new { x.Id });

        // The length of 40 matches SubscriberId in the rel01_sis03xlog03 mapping, which uses this
        // column as its foreign key.
        builder.Property(x => x.Id)
            .HasColumnName("sis03_id")
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(x => x.ChaveAutorizacao)
            .HasColumnName("sis03_chaveautorizacao")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(e => e.IsNew).HasColumnName("sis03_isnew").IsRequired();

        builder.Property(x => x.QueryFilters)
            .HasColumnName("sis03_queryfilters")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(x => x.TenantId)
            .HasColumnName("sis03_tenantid")
            .HasMaxLength(30)
            .IsRequired();

        builder.Property(x => x.TipoIntegracao)
            .HasColumnName("sis03_tipointegracao")
            .HasMaxLength(10)
            .IsRequired();
    }

}
