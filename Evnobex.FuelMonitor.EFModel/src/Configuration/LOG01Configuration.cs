/*
 * Maps the LogEvento entity onto the log01_eventos table. Each row holds a generated Id, DataHora,
 * Nivel, Sessao and Origem, plus the Mensagem, Chamada and Excecao text, and every text column is
 * stored as non-Unicode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class LOG01Configuration : IEntityTypeConfiguration<LogEvento>
    {
        public void Configure(EntityTypeBuilder<LogEvento> builder)
        {
            builder.ToTable("log01_eventos");

            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id)
                .HasColumnName("log01_id")
                .ValueGeneratedOnAdd()
                .IsRequired();

            // HasColumnType fixes the SQL Server type to varchar(max), so the text has no length
            // cap below that type's limit. Chamada and Excecao may be NULL, while Mensagem below
            // must not be.
            builder.Property(x => x.Chamada)
                .HasColumnName("log01_chamada")
                .HasColumnType("varchar(max)")
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.DataHora)
                .HasColumnName("log01_datahora")
                .IsRequired();

            builder.Property(x => x.Excecao)
                .HasColumnName("log01_excecao")
                .HasColumnType("varchar(max)")
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.Mensagem)
                .HasColumnName("log01_mensagem")
                .HasColumnType("varchar(max)")
                .IsUnicode(false)
                .IsRequired();

            // Nivel and Sessao are required and capped at 50, while Origem below is optional and
            // capped at 250.
            builder.Property(x => x.Nivel)
                .HasColumnName("log01_nivel")
                .HasMaxLength(50)
                .IsUnicode(false)
                .IsRequired();

            builder.Property(x => x.Origem)
                .HasColumnName("log01_origem")
                .HasMaxLength(250)
                .IsUnicode(false)
                .IsRequired(false);

            builder.Property(x => x.Sessao)
                .HasColumnName("log01_sessao")
                .HasMaxLength(50)
                .IsUnicode(false)
                .IsRequired();
        }
    }
}
