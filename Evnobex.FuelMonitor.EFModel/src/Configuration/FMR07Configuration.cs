/*
 * Maps the CartaoIdentFid entity onto the fmr07_cartoesidentfid table, giving each property its
 * column name, length cap and nullability. EF Core runs Configure when this configuration is
 * applied to the model builder, and the class is visible only inside this assembly.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.EFModel.Configuration
{
    internal class FMR07Configuration : IEntityTypeConfiguration<CartaoIdentFid>
    {
        public void Configure(EntityTypeBuilder<CartaoIdentFid> builder)
        {
            builder.ToTable("fmr07_cartoesidentfid");

            // The anonymous object holds only Id, so this is a single-column primary key, the same
            // as HasKey(x => x.Id).
            builder.HasKey(x => new { x.Id });
            builder.Property(x => x.FuncionarioId)
                .HasColumnName("fmr07_funcionarioid")
                .IsRequired();

            builder.Property(x => x.Id)
                .HasColumnName("fmr07_id")
                .HasMaxLength(20)
                .IsRequired();

            builder.Property(x => x.Desativado)
                .HasColumnName("fmr07_desativado")
                .IsRequired();

            builder.Property(x => x.FuncionarioNome)
                .HasColumnName("fmr07_funcionarionome")
                .HasMaxLength(60)
                .IsRequired();

            builder.Property(x => x.Nivel)
                .HasColumnName("fmr07_nivel")
                .IsRequired();

            builder.Property(x => x.Permissao)
                .HasColumnName("fmr07_permissao")
                .IsRequired();

            // PosicaoMemoria maps to a column with the rel04 prefix instead of fmr07, and it is
            // the only column in this table that allows NULL.
            builder.Property(x => x.PosicaoMemoria)
                .HasColumnName("rel04_posicaomemoria")
                .HasMaxLength(20)
                .IsRequired(false);

            builder.Property(x => x.QtdeAbastecimentoAberto)
                .HasColumnName("fmr07_qtdeabastecimentoaberto")
                .IsRequired();
        }
    }
}
