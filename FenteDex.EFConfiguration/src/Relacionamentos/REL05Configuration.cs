/*
 * Maps the REL05_PRD01XEST01 per-stock product record to the rel05_prd01xest01 table. Each row
 * holds one product and stock pair, a disabled flag and six required quantity columns, all
 * configured with the shared HasQuantityPrecision extension.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL05Configuration : EntityTypeConfiguration<REL05_PRD01XEST01>
    {
        public REL05Configuration()
        {
            ToTable("rel05_prd01xest01");
            // The key order is ProdutoId first, then EstoqueId.
            HasKey(x => new { x.ProdutoId, x.EstoqueId });
            Property(x => x.EstoqueId).HasColumnName("est01_id").IsRequired();
            // Only ProdutoId is marked as not generated by the database; EstoqueId is left to
            // convention.
            Property(x => x.ProdutoId).HasColumnName("prd01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Desativado).HasColumnName("rel05_desativado").IsRequired();
            Property(x => x.QuantidadeAEntrar).HasColumnName("rel05_quantidadeaentrar").HasQuantityPrecision().IsRequired();
            Property(x => x.QuantidadeARetirar).HasColumnName("rel05_quantidadearetirar").HasQuantityPrecision().IsRequired();
            Property(x => x.QuantidadeDisponivel).HasColumnName("rel05_quantidadedisponivel").HasQuantityPrecision().IsRequired();
            Property(x => x.QuantidadeFisica).HasColumnName("rel05_quantidadefisica").HasQuantityPrecision().IsRequired();
            Property(x => x.QuantidadeMaxima).HasColumnName("rel05_quantidademaxima").HasQuantityPrecision().IsRequired();
            Property(x => x.QuantidadeMinima).HasColumnName("rel05_quantidademinima").HasQuantityPrecision().IsRequired();
            // Deleting a product cascades to its stock rows. Deleting a stock does not cascade, so
            // its product rows must be removed first.
            HasRequired(x => x.Estoque).WithMany(x => x.Produtos).HasForeignKey(x => x.EstoqueId).WillCascadeOnDelete(false);
            HasRequired(x => x.Produto).WithMany(x => x.Estoques).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(true);
        }
    }
}
