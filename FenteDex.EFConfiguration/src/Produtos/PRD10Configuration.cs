/*
 * Maps supplier reference codes to products. Each code belongs to one product and is deleted with
 * it.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD10Configuration : EntityTypeConfiguration<ProdutoCodigoReferencia>
{
    public PRD10Configuration()
    {
        ToTable("prd10_codigosreferencia");
        // All three columns form the key, so one code may repeat for different suppliers or
        // products but not for the same pair.
        HasKey(x => new { x.Codigo, x.CodigoFornecedor, x.ProdutoId });

        Property(x => x.Codigo).HasColumnName("prd10_codigo").HasMaxLength(60).IsRequired();
        Property(x => x.CodigoFornecedor).HasColumnName("prd10_codigoFornecedor").HasMaxLength(14).IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();

        // Cascade delete removes a product's reference codes together with the product.
        HasRequired(x => x.Produto).WithMany(x => x.CodigosReferencia).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete();
    }
}
