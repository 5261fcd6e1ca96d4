/*
 * Maps the Protocolo entity to the fmr01_protocolosmonitorcombustivel table, with Id as its key
 * and two required non-Unicode text columns. EF Core calls Configure while building a context's
 * model once this configuration is applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;


namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR01Configuration : IEntityTypeConfiguration<Protocolo>
    {
        public void Configure(EntityTypeBuilder<Protocolo> builder)
        {
            builder.ToTable("fmr01_protocolosmonitorcombustivel");

            // The anonymous-type key has a single member, so this is an ordinary one-column key on
            // Id.
            builder.HasKey(x => new { x.Id });

            builder.Property(x => x.Id).HasColumnName("fmr01_id").IsRequired();
            builder.Property(x => x.Nome).HasColumnName("fmr01_nome").HasMaxLength(25).IsUnicode(false).IsRequired();
            builder.Property(x => x.Tipo).HasColumnName("fmr01_tipo").HasMaxLength(3).IsUnicode(false).IsRequired();            
        }

    }

}
