/*
 * Maps quantity-based price tiers for a product within a company. Each tier belongs to that
 * product's sales-information row and is deleted along with it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD09Configuration : EntityTypeConfiguration<ProdutoFaixaPreco>
{
    public PRD09Configuration()
    {
        ToTable("prd09_faixadeprecos");
        // The quantity is part of the key, so a product in one company can have several tiers but
        // only one per quantity.
        HasKey(x => new { x.EmpresaId, x.ProdutoId, x.Quantidade });

        Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
        Property(x => x.Quantidade).HasColumnName("prd09_quantidade").HasQuantityPrecision().IsRequired();
        Property(x => x.ValorUnitario).HasColumnName("prd09_valorunitario").HasTotalPrecision(2).IsRequired();

        // EF6 matches composite foreign key properties to the principal key by position, so the
        // order ProdutoId, EmpresaId must follow the key order of InformacaoVenda.
        HasRequired(x => x.InformacaoVenda).WithMany(x => x.FaixasDePrecos).HasForeignKey(x => new { x.ProdutoId, x.EmpresaId }).WillCascadeOnDelete();
    }
}
