/*
 * Maps the input lines of a technical sheet, where each line pairs one sheet with one input
 * product and its quantity. The lines are removed with their sheet but not with the input product.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD08Configuration : EntityTypeConfiguration<FichaTecnicaInsumo>
{
    public PRD08Configuration()
    {
        ToTable("prd08_fichastecnicas-insumos");
        // The composite key allows each product only once per sheet, so adding the same input
        // twice is a duplicate key.
        HasKey(x => new { x.FichaTecnicaId, x.ProdutoId });

        // Key parts come from the parent rows, so the database must not generate them.
        Property(x => x.FichaTecnicaId).HasColumnName("prd07_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
        Property(x => x.Quantidade).HasColumnName("prd08_quantidade").HasQuantityPrecision().IsRequired();

        // Deleting a sheet cascades to its input lines.
        HasRequired(x => x.FichaTecnica).WithMany(x => x.Insumos).HasForeignKey(x => x.FichaTecnicaId).WillCascadeOnDelete();
        // Deleting an input product does not cascade to the lines that use it.
        HasRequired(x => x.Produto).WithMany().HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(false);
    }
}
