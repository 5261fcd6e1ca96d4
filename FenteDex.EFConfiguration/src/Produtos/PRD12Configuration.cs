using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD12Configuration : EntityTypeConfiguration<ProdutoPrecoGTIN>
{
    public PRD12Configuration()
    {
        ToTable("prd12_precosgtin");
        // One sale price per company, product and bar code.
        HasKey(x => new { x.EmpresaId, x.ProdutoId, x.GTINId });

        Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
        Property(x => x.ProdutoId).HasColumnName("prd01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
        Property(x => x.GTINId).HasColumnName("prd02_id").HasMaxLength(14).IsRequired();
        Property(x => x.PrecoVenda).HasColumnName("prd12_precovenda").HasTotalPrecision(2).IsRequired();

        // The foreign key order is product then company, the key order of the sales information.
        HasRequired(x => x.InformacaoVenda).WithMany(x => x.PrecosGTIN).HasForeignKey(x => new { x.ProdutoId, x.EmpresaId }).WillCascadeOnDelete();
        HasRequired(x => x.GTIN).WithMany().HasForeignKey(x => x.GTINId).WillCascadeOnDelete(false);
    }
}
