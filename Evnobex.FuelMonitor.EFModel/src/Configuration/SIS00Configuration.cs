/*
 * Maps the InformacaoDoSistema entity onto the sis00_informacoesdosistema table. Apart from Id,
 * every configured column is an optional non-Unicode string with a length cap.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class SIS00Configuration : IEntityTypeConfiguration<InformacaoDoSistema>
    {
        public void Configure(EntityTypeBuilder<InformacaoDoSistema> builder)
        {
            builder.ToTable("sis00_informacoesdosistema");

            builder.HasKey(x => x.Id);

            // ValueGeneratedNever means neither the database nor EF Core creates Id, so every
            // insert must carry a chosen Id. A second row with an Id that is already stored fails
            // the primary-key constraint.
            builder.Property(x => x.Id)
                .HasColumnName("sis00_id")
                .ValueGeneratedNever()
                .IsRequired();

            // Each of these columns allows NULL, so a row can be inserted with only Id set.
            builder.Property(x => x.AtivacaoId)
                .HasColumnName("sis00_ativacaoid")
                .HasMaxLength(38)
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.EmpresaId)
                .HasColumnName("sis00_empresaid")
                .HasMaxLength(38)
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.MQUrl)
                .HasColumnName("sis00_mqurl")
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.VersaoDb)
                .HasColumnName("sis00_versaodb")
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.VersaoSistema)
                .HasColumnName("sis00_versaosistema")
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsRequired(false);
        }
    }
}
