using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD02Configuration : EntityTypeConfiguration<GTIN>
{
    public PRD02Configuration()
    {
        ToTable("prd02_gtin");
        // The bar code itself is the key, so one code belongs to a single product.
        HasKey(x => x.Id);

        // The key is not generated. It must be set to the bar code itself, at most 14 characters,
        // before insert.
        Property(x => x.Id).HasColumnName("prd02_id").HasMaxLength(14).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();
        Property(x => x.Descricao).HasColumnName("prd02_descricao").HasMaxLength(60).IsOptional();
        Property(x => x.QuantidadeEmbalagem).HasColumnName("prd02_quantidadeembalagem").IsRequired();
        Property(x => x.SelecaoEtiqueta).HasColumnName("prd02_selecaoetiqueta").IsRequired();

        // Deleting a product deletes all of its bar codes.
        HasRequired(x => x.Produto).WithMany(x => x.GTINs).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete();
    }
}
