/*
 * Maps the Payload entity onto the log03_payload table. Id is generated by the database, while
 * AssinanteId is written exactly as supplied and stored in a column named sis03_id. ProximaCarga
 * is kept out of the model and exists only in memory. Text columns are bounded except Dados, which
 * is varchar(MAX).
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;


internal class LOG03Configuration : IEntityTypeConfiguration<Payload>
{
    public void Configure(EntityTypeBuilder<Payload> builder)
    {
        builder.ToTable("log03_payload");
        builder.HasKey(e => e.Id);

        // Because ProximaCarga is ignored, any value set on it is lost once the entity is reloaded
        // through the context.
        builder.Ignore(x => x.ProximaCarga);

        builder.Property(e => e.Id).HasColumnName("log03_id").ValueGeneratedOnAdd().IsRequired();
        builder.Property(e => e.Action).HasColumnName("log03_acao").HasMaxLength(14).IsRequired(true);
        // ValueGeneratedNever makes EF send the Guid as set, so an unset AssinanteId is stored as
        // Guid.Empty rather than generated.
        builder.Property(e => e.AssinanteId).ValueGeneratedNever().HasColumnName("sis03_id").IsRequired(true);
        builder.Property(e => e.Dados).HasColumnName("log03_dados").IsRequired(true).HasColumnType("varchar(MAX)");
        builder.Property(e => e.DataCriacao).HasColumnName("log03_datacriacao").IsRequired(true);
        // DataInicio and DataFim are optional, matching their nullable DateTime properties.
        builder.Property(e => e.DataFim).IsRequired(false).HasColumnName("log03_datafim");
        builder.Property(e => e.DataInicio).IsRequired(false).HasColumnName("log03_datainicio");
        builder.Property(e => e.Destino).HasColumnName("log03_destino").IsRequired(true).HasMaxLength(10);
        builder.Property(e => e.Direcao).HasColumnName("log03_direcao").IsRequired(true).HasMaxLength(3);
        builder.Property(e => e.ErroEnvio).HasColumnName("log03_erroenvio").IsRequired(true);
        builder.Property(e => e.Hash).HasColumnName("log03_hash").IsRequired(true).HasMaxLength(40);
        builder.Property(e => e.Ordem).HasColumnName("log03_ordem").IsRequired(true);
    }
}
