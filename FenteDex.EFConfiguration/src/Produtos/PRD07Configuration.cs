/*
 * Maps the technical-sheet entity to its table, with an identity key and a required link to one
 * product. The product side has no back-navigation collection, and deleting that product does not
 * cascade to its sheets.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD07Configuration : EntityTypeConfiguration<FichaTecnica>
{
    public PRD07Configuration()
    {
        ToTable("prd07_fichastecnicas");
        HasKey(x => x.Id);

        // Identity means the database assigns the id when the row is inserted.
        Property(x => x.Id).HasColumnName("prd07_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
        Property(x => x.Descricao).HasColumnName("prd07_descricao").HasMaxLength(45).IsRequired();
        Property(x => x.PermiteCustomizar).HasColumnName("prd07_permitecustomizar").IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();
        // Not marked IsRequired, so nullability follows the property's CLR type.
        Property(x => x.Rendimento).HasColumnName("prd07_rendimento").HasTotalPrecision(2);
        Property(x => x.RendimentoVariavel).HasColumnName("prd07_rendimentoVariavel").IsRequired();

        // WithMany() with no argument leaves Produto without a navigation collection back to
        // sheets, and cascade is off, so deleting a product does not remove its sheets.
        HasRequired(x => x.Produto).WithMany().HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(false);
    }
}
