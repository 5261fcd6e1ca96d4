/*
 * Maps MapeamentoIntegracao onto sis01_mapeamentosintegracao with a composite key of Id and
 * Integracao, so the same Id may appear once for each integration value. The select script and
 * both where scripts are required unbounded text, while the delete script and the subscriber
 * trigger filter may be null. ScriptDadosArquivo is left out of the model and is never persisted.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel.Configuration;

internal class SIS01Configuration : IEntityTypeConfiguration<MapeamentoIntegracao>
{
    public void Configure(EntityTypeBuilder<MapeamentoIntegracao> builder)
    {
        builder.ToTable("sis01_mapeamentosintegracao");
        // Both key parts are required: Id holds up to 10 characters and Integracao up to 6.
        builder.HasKey(x => new { x.Id, x.Integracao });

        // Because ScriptDadosArquivo is ignored, any value assigned to it is absent on entities
        // loaded from the database.
        builder.Ignore(x => x.ScriptDadosArquivo);
        builder.Property(x => x.Id).HasColumnName("sis01_id").IsRequired(true).HasMaxLength(10);
        builder.Property(x => x.Integracao).HasColumnName("sis01_integracao").IsRequired(true).HasMaxLength(6);
        builder.Property(x => x.CargaInicialOrdem).HasColumnName("sis01_cargainicialordem").IsRequired(true);
        builder.Property(x => x.ParametroDef).HasColumnName("sis01_parametrodef").IsRequired(false).HasMaxLength(250);
        builder.Property(x => x.ScriptDelete).HasColumnName("sis01_scriptdelete").IsRequired(false).HasColumnType("varchar(MAX)");
        builder.Property(x => x.ScriptSelect).HasColumnName("sis01_scriptselect").IsRequired(true).HasColumnType("varchar(MAX)");
        builder.Property(x => x.ScriptWhereInitial).HasColumnName("sis01_scriptwhereinitial").IsRequired(true).HasColumnType("varchar(MAX)");
        builder.Property(x => x.ScriptWhereTrigger).HasColumnName("sis01_scriptwheretrigger").IsRequired(true).HasColumnType("varchar(MAX)");
        // The monitored-table and stamp-table lists are limited to varchar(300) through the column
        // type, so a list longer than 300 characters does not fit.
        builder.Property(x => x.TabelasMonitorados).HasColumnName("sis01_tabelasmonitoras").IsRequired(true).HasColumnType("varchar(300)");
        builder.Property(x => x.TabelasStamp).HasColumnName("sis01_tabelasstamp").IsRequired(true).HasColumnType("varchar(300)");
        builder.Property(x => x.TriggerFiltro).HasColumnName("sis01_triggerfiltro").IsRequired(false).HasMaxLength(250);
        builder.Property(x => x.TriggerFiltroSubscriber).HasColumnName("sis01_triggerfiltrosubscriber").IsRequired(false).HasColumnType("varchar(MAX)");
    }
}
