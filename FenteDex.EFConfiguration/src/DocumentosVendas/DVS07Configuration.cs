/*
 * Maps DVProdutoCustomizacao, the customizations attached to a product line, keyed by that line's
 * own key plus the customizing product.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
    public class DVS07Configuration : EntityTypeConfiguration<DVProdutoCustomizacao>
    {
        public DVS07Configuration()
        {
            ToTable("dvs07_produtoscustomizacoes");
            // Composite key with one row per product per line. For example, line (5, 2) may hold
            // products 10 and 11, but not product 10 twice.
            HasKey(x => new { x.InformacaoId, x.Id, x.ProdutoId });

            Property(x => x.Id).HasColumnName("dvs02_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.InformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.ProdutoId).HasColumnName("dvs07_produtoid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Operacao).HasColumnName("dvs07_operacao").HasMaxLength(1).IsRequired();
            Property(x => x.Quantidade).HasColumnName("dvs07_quantidade").HasQuantityPrecision().IsRequired();
            Property(x => x.ValorUnitario).HasColumnName("dvs07_valorunitario").HasUnitPrecision().IsRequired();

            // The columns (InformacaoId, Id) must follow the same order as the key of the
            // principal line. Removing the line removes its customizations.
            HasRequired(x => x.InformacaoProduto).WithMany(x => x.Customizacoes).HasForeignKey(x => new { x.InformacaoId, x.Id }).WillCascadeOnDelete(true);
            // The product relationship does not cascade, so deleting a product never removes these
            // rows.
            HasRequired(e => e.Produto).WithMany().HasForeignKey(e => e.ProdutoId).WillCascadeOnDelete(false);
        }
    }
}
