/*
 * Maps the link entity between a subscriber and a Carga record onto table rel01_sis03xlog03 for
 * Entity Framework Core, storing a start date, an optional end date and a restart count for each
 * pair.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.EFModel.Data.Relacionamentos;

namespace Evnobex.DataTrack.EFModel.Configuration.Relacionamentos;

internal class REL01Configuration : IEntityTypeConfiguration<REL01_SIS03XLOG03>
{
    public void Configure(EntityTypeBuilder<REL01_SIS03XLOG03> builder)
    {
        builder.ToTable("rel01_sis03xlog03");
        // The composite key lets a subscriber link to many Carga rows and the reverse, but each
        // pair can appear only once.
        builder.HasKey(x => new { x.CargaId, x.SubscriberId });

        builder.Property(x => x.CargaId)
            .HasColumnName("log03_id")
            .ValueGeneratedNever()
            .IsRequired();

        builder.Property(x => x.SubscriberId)
            .HasColumnName("sis03_id")
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(x => x.DataFim)
            .HasColumnName("rel01_datafim")
            .IsRequired(false);

        builder.Property(x => x.DataInicio)
            .HasColumnName("rel01_datainicio")
            .IsRequired();

        builder.Property(x => x.Reinicios)
            .HasColumnName("rel01_reinicios")
            .IsRequired();

        builder.HasOne(x => x.Assinante)
            .WithMany()
            .HasForeignKey(x => x.SubscriberId);

        builder.HasOne(x => x.Carga)
            .WithMany()
            .HasForeignKey(x => x.CargaId);
    }

}
