/*
 * Maps the stock-distribution rows of a fiscal document item to table dfe13_produtosestoques with
 * Entity Framework 6 fluent configuration. Each row is keyed by its document, item and own id, and
 * links to a stock, an optional volume and the owning item.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE13Configuration : EntityTypeConfiguration<DFProdutoEstoque>
    {
        public DFE13Configuration()
        {
            ToTable("dfe13_produtosestoques");

            // Key order is InformacaoId, ItemId, Id. The first two also form the foreign key to
            // the item below, so Id only has to be distinct within one item.
            HasKey(k => new
            {
                k.InformacaoId,
                k.ItemId,
                k.Id,
            });
            HasIndex(k => new
            {
                k.InformacaoId,
                k.ItemId,
                k.Id
            }).IsUnique();

            // These three properties get no column and are neither loaded nor saved.
            Ignore(p => p.Descricao);
            Ignore(p => p.PadraoEntrada);
            Ignore(p => p.PadraoSaida);

            // None of the key parts is generated by the database, so callers must set all three
            // before insert.
            Property(p => p.Id)
                .HasColumnName("dfe13_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();
            Property(p => p.ItemId)
                .HasColumnName("dfe03_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();
            Property(p => p.InformacaoId)
                .HasColumnName("dfe01_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();
            Property(p => p.EstoqueId)
                .HasColumnName("est01_id")
                .IsRequired();
            Property(p => p.Quantidade)
                .HasColumnName("dfe13_quantidade")
                .HasQuantityPrecision()
                .IsRequired();
            Property(p => p.VolumeId)
                .HasColumnName("est09_id")
                .IsOptional();
            
            HasRequired(p => p.Estoque)
                .WithMany()
                .HasForeignKey(p => p.EstoqueId)
                .WillCascadeOnDelete(false);
            // Deleting an item cascades to its distribution rows. The stock and volume
            // relationships have cascade turned off, so those deletes do not reach these rows.
            HasRequired(p => p.Produto)
                .WithMany(p => p.DistribuicaoEstoques)
                .HasForeignKey(p => new
                {
                    p.InformacaoId,
                    p.ItemId
                })
                .WillCascadeOnDelete(true);
            HasOptional(p => p.Volume)
                .WithMany()
                .HasForeignKey(p => p.VolumeId)
                .WillCascadeOnDelete(false);
        }
    }
}
