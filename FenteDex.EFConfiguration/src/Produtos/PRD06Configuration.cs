/*
 * Maps the unit-conversion entity to its table through the EF6 fluent API, tying each conversion
 * row to one product. A product can have several conversions but only one per purchase unit, and
 * deleting a product also deletes its conversions.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD06Configuration : EntityTypeConfiguration<UnidadeConversao>
{
    public PRD06Configuration()
    {
        ToTable("prd06_unidadesconversoes");
        // The composite key means a second conversion with the same product and purchase unit is
        // rejected as a duplicate key.
        HasKey(x => new { x.ProdutoId, x.UnidadeCompra });

        Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();
        Property(x => x.UnidadeCompra).HasColumnName("prd06_unidadecompra").HasMaxLength(6).IsRequired();
        Property(x => x.Operacao).HasColumnName("prd06_operacao").HasMaxLength(1).IsRequired();
        Property(x => x.FatorEquivalencia).HasColumnName("prd06_fatorequivalencia").HasQuantityPrecision().IsRequired();

        // Cascade delete removes a product's conversion rows together with the product.
        HasRequired(x => x.Produto).WithMany(x => x.UnidadesConversao).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete();
    }
}
