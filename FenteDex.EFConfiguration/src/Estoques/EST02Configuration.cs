using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Estoques;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Estoques
{
    /// <summary>
    /// Maps stock movements onto est02_movimentacoes.
    /// </summary>
    public class EST02Configuration : EntityTypeConfiguration<MovimentacaoEstoque>
    {

        /// <summary>
        /// Construtor Padrão do mapeamento
        /// </summary>
        public EST02Configuration()
        {
            ToTable("est02_movimentacoes");

            // Chave primária
            HasKey(x => x.Id);

            //--- Configuração das Propriedades --------------------------------------------

            Property(x => x.Id)
                .HasColumnName("est02_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.Data)
                .HasColumnName("est02_data")
                .IsRequired();

            // Only the reversal flag below is required. The reversal date and the reversing user
            // are optional, so a movement that was never reversed can leave both null.
            Property(x => x.DataEstorno)
                .HasColumnName("est02_dataestorno")
                .IsOptional();

            Property(x => x.EstoqueId)
                .HasColumnName("est01_id")
                .IsRequired();

            Property(x => x.Estornado)
                .HasColumnName("est02_estornado")
                .IsRequired();

            Property(x => x.Historico)
                .HasColumnName("est02_historico")
                .HasMaxLength(500)
                .IsOptional();

            // Origem (up to 7 characters) and OrigemId (up to 40) identify the source record as
            // text, and no relationship is configured for them in this mapping.
            Property(x => x.Origem)
                .HasColumnName("sis06_id")
                .HasMaxLength(7)
                .IsRequired();

            Property(x => x.OrigemId)
                .HasColumnName("est02_origemid")
                .HasMaxLength(40)
                .IsRequired();

            Property(x => x.ProdutoId)
                .HasColumnName("prd01_id")
                .IsRequired();

            // The quantity uses unit precision, not the quantity precision that sale items use, so
            // the two columns may hold different scales.
            Property(x => x.Quantidade)
                .HasColumnName("est02_quantidade")
                .HasUnitPrecision()
                .IsRequired();

            Property(x => x.Tipo)
                .HasColumnName("est02_tipo")
                .HasMaxLength(1)
                .IsRequired();

            Property(x => x.UsuarioEstornoId)
                .HasColumnName("seg02_usuarioestornoid")
                .IsOptional();

            Property(x => x.VolumeId)
                .HasColumnName("est09_id")
                .IsOptional();

            //--- Chaves Estrangeiras e Navegação

            HasRequired(x => x.Estoque)
                .WithMany()
                .HasForeignKey(x => x.EstoqueId)
                .WillCascadeOnDelete(false);

            // None of these relationships cascade, so a stock, tank, product or user that
            // movements still reference cannot be deleted.
            HasOptional(x => x.EstoqueVolume)
                .WithMany()
                .HasForeignKey(x => x.VolumeId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.Produto)
                .WithMany()
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);

            HasOptional(x => x.UsuarioEstorno)
                .WithMany()
                .HasForeignKey(x => x.UsuarioEstornoId)
                .WillCascadeOnDelete(false);
        }
    }
}
