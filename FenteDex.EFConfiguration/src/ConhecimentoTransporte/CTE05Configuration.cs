/*
 * Maps a cargo's dangerous-goods rows to their table. Each row has a database-generated key, a
 * required four-character NumeroONU, article and volume totals stored through the shared quantity
 * precision helper, and a one-character unit code. Each row must point at one cargo and is
 * reachable from that cargo's ProdutosPerigosos collection.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE05Configuration : EntityTypeConfiguration<CTeProdutoPerigoso>
    {
        public CTE05Configuration()
        {
            ToTable("cte05_produtosperigosos");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte05_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.CargaId)
                .HasColumnName("cte02_id")
                .IsRequired();

            // HasMaxLength also feeds Entity Framework validation, so a longer value fails on
            // SaveChanges instead of being truncated.
            Property(x => x.NumeroONU)
                .HasColumnName("cte05_numeroonu")
                .HasMaxLength(4)
                .IsRequired();

            Property(x => x.QuantidadeTotalArtigos)
                .HasColumnName("cte05_quantidadetotalartigos")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.QuantidadeTotalVolumes)
                .HasColumnName("cte05_quantidadetotalvolumes")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.UnidadeMedida)
                .HasColumnName("cte05_unidademedida")
                .HasMaxLength(1)
                .IsRequired();

            HasRequired(e => e.Carga).WithMany(e => e.ProdutosPerigosos).HasForeignKey(e => e.CargaId).WillCascadeOnDelete(false);
        }
    }
}
