/*
 * Maps MonitorCombustivel to the fmr02_monitorescombustivel table and links each row to one
 * Protocolo through ProtocoloId. Configure sets the key, column names, text lengths and boolean
 * defaults. It then declares the relationship whose inverse collection is Protocolo.Monitores, so
 * both sides describe the same foreign key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;


namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR02Configuration : IEntityTypeConfiguration<MonitorCombustivel>
    {
        public void Configure(EntityTypeBuilder<MonitorCombustivel> builder)
        {
            builder.ToTable("fmr02_monitorescombustivel");

            builder.HasKey(x => x.Id);

            // The database generates Id on insert, and EF reads the new value back during
            // SaveChanges.
            builder.Property(x => x.Id).HasColumnName("fmr02_id").ValueGeneratedOnAdd().IsRequired();

            // HasDefaultValue(false) gives the column a database default of false, so rows
            // inserted without a value for it also get false.
            builder.Property(x => x.AdotarDataHoraPC).HasColumnName("fmr02_adotardatahorapc").IsRequired().HasDefaultValue(false);
            builder.Property(x => x.BufferAtivo).HasColumnName("fmr02_bufferativo").IsRequired().HasDefaultValue(false);
            builder.Property(x => x.Codigo).HasColumnName("fmr02_codigo").HasMaxLength(2).IsUnicode(false).IsRequired();
            builder.Property(x => x.Desativado).HasColumnName("fmr02_desativado").IsRequired().HasDefaultValue(false);
            builder.Property(x => x.Descricao).HasColumnName("fmr02_descricao").HasMaxLength(25).IsUnicode(false).IsRequired();
            builder.Property(x => x.Endereco).HasColumnName("fmr02_endereco").HasMaxLength(35).IsUnicode(false).IsRequired();
            builder.Property(x => x.PermiteIdentificadorSemFuncionario).HasColumnName("fmr02_permiteidentificadorsemfuncionario").IsRequired().HasDefaultValue(false);
            builder.Property(x => x.Porta).HasColumnName("fmr02_porta").IsRequired();
            // The column reuses fmr01_id, the protocol table's key column name, and is the foreign
            // key declared at the end of Configure.
            builder.Property(x => x.ProtocoloId).HasColumnName("fmr01_id").IsRequired();
            builder.Property(x => x.TipoComunicacao).HasColumnName("fmr02_tipocomunicacao").HasMaxLength(6).IsUnicode(false).IsRequired();
            // Unlike the other text columns, Tipo does not call IsUnicode(false), so it maps to a
            // Unicode string column.
            builder.Property(x => x.Tipo).HasColumnName("fmr02_tipo").HasMaxLength(3).IsRequired();
        
            builder.HasOne(x => x.Protocolo)
                .WithMany(x => x.Monitores)
                .HasForeignKey(x => x.ProtocoloId);
        }

    }
}
