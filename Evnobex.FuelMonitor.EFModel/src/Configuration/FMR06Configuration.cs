/*
 * Maps Agendamento to the fmr06_agendamentos table, with a database-generated Id, text and date
 * columns and numeric counters. MonitorId is stored as a plain required column, and no
 * relationship is configured for it.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration;
internal class FMR06Configuration : IEntityTypeConfiguration<Agendamento>
{
    public void Configure(EntityTypeBuilder<Agendamento> builder)
    {
        builder.ToTable("fmr06_agendamentos");

        builder.HasKey(x => new { x.Id});

        builder.Property(x => x.Id).HasColumnName("fmr06_id").ValueGeneratedOnAdd()
            .IsRequired();
        builder.Property(x => x.Comando).HasColumnName("fmr06_comando")
            .HasMaxLength(200).IsRequired();
        // DataExecucao may be null, while DataSolicitacao is required.
        builder.Property(x => x.DataExecucao).HasColumnName("fmr06_dataexecucao")
            .IsRequired(false);
        builder.Property(x => x.DataSolicitacao).HasColumnName("fmr06_datasolicitacao")
            .IsRequired();
        builder.Property(x => x.MonitorComando).HasColumnName("fmr06_monitorcomando")
            .HasMaxLength(400).IsRequired(false);
        // ValueGeneratedNever means the caller supplies MonitorId, and EF never asks the database
        // for it.
        builder.Property(x => x.MonitorId).HasColumnName("fmr06_monitorid")
            .ValueGeneratedNever().IsRequired();        
        // The explicit varchar(max) type sets the column type directly. Parametro and Resposta are
        // therefore both non-Unicode with no fixed length, even though only Parametro calls
        // IsUnicode(false).
        builder.Property(x => x.Parametro).HasColumnName("fmr06_parametro")
            .HasColumnType("varchar(max)").IsUnicode(false).IsRequired(false);
        builder.Property(x => x.Resposta).HasColumnName("fmr06_resposta")
            .HasColumnType("varchar(max)").IsRequired(false);
        builder.Property(x => x.Status).HasColumnName("fmr06_status").IsRequired();
        builder.Property(x => x.Tentativas).HasColumnName("fmr06_tentativas").IsRequired();
        builder.Property(x => x.Valor).HasColumnName("fmr06_valor").HasPrecision(18,3)
            .IsRequired();
    }
}
