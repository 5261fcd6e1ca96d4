/*
 * Maps the Evento entity onto the log01_eventos table for Entity Framework Core, setting its key,
 * column names, nullability and storage types. Call, exception and message text go into
 * varchar(max) columns, while station, level and origin get bounded lengths. Every text column is
 * declared non-Unicode, so characters outside the column's code page may not round-trip.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;

internal class LOG01Configuration : IEntityTypeConfiguration<Evento>
{
    public void Configure(EntityTypeBuilder<Evento> builder)
    {
        builder.ToTable("log01_eventos");
        builder.HasKey(x => x.Id);

        // Id is filled by the database on insert, so new Evento instances should leave it at its
        // default.
        builder.Property(x => x.Id).HasColumnName("log01_id").ValueGeneratedOnAdd().IsRequired();
        builder.Property(x => x.Chamada).HasColumnName("log01_chamada").HasColumnType("varchar(max)").IsRequired(false).IsUnicode(false);
        builder.Property(x => x.DataHora).HasColumnName("log01_datahora").IsRequired();
        builder.Property(x => x.Estacao).HasColumnName("log01_estacao").IsRequired().HasMaxLength(50).IsUnicode(false);
        builder.Property(x => x.Excecao).HasColumnName("log01_excecao").HasColumnType("varchar(max)").IsRequired(false).IsUnicode(false);
        // Mensagem is unbounded but still required: a null message fails at save, while an empty
        // string is accepted.
        builder.Property(x => x.Mensagem).HasColumnName("log01_mensagem").HasColumnType("varchar(max)").IsRequired().IsUnicode(false);
        builder.Property(x => x.Nivel).HasColumnName("log01_nivel").IsRequired().HasMaxLength(50).IsUnicode(false);
        builder.Property(x => x.Origem).HasColumnName("log01_origem").IsRequired(false).HasMaxLength(250).IsUnicode(false);
    }
}
