/*
 * Maps the conditions of a commission campaign to table rel21_cad10xcondicoes. Each row has a
 * database-generated Id, a required campaign, and an optional product group and product. Every
 * relationship cascades, so deleting the campaign, the group or the product also deletes the
 * condition rows pointing at it.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using System.Data.Entity.ModelConfiguration;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations.Schema;
    using FenteDex.BaseModels.Cadastros;
    using FenteDex.BaseModels.Relacionamentos;
    using FenteDex.BaseModels.Produtos;
    using FenteDex.EFLibrary.Extensions;

    public class REL21Configuration : EntityTypeConfiguration<REL21_CAD10xCondicoes>
    {
        public REL21Configuration()
        {
            this.ToTable("rel21_cad10xcondicoes");
            this.HasKey(x => x.Id);

            this.Property(x => x.Id).HasColumnName("rel21_Id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();
            this.Property(x => x.CampanhaComissionamentoId).HasColumnName("cad10_Id").IsRequired();
            // Both ids are optional, so a condition may point at a group, a product, both or
            // neither, and this mapping sets no rule among them.
            this.Property(x => x.GrupoProdutoId).HasColumnName("prd03_id").IsOptional();
            this.Property(x => x.ProdutoId).HasColumnName("prd01_id").IsOptional();
            this.Property(x => x.Quantidade).HasColumnName("rel21_Quantidade").HasPercentualPrecision().IsRequired();
            this.Property(x => x.Tipo).HasColumnName("rel21_Tipo").HasMaxLength(1).IsRequired();

            this.HasRequired(x => x.CampanhaComissionamento).WithMany(x => x.CampanhasCondicoes)
                .HasForeignKey(x => x.CampanhaComissionamentoId).WillCascadeOnDelete(true);

            // HasOptional makes GrupoProdutoId nullable. The cascade affects only rows that hold a
            // value.
            this.HasOptional(x => x.GrupoProduto).WithMany(x => x.CampanhasComissionamentoCondicoes)
                .HasForeignKey(x => x.GrupoProdutoId).WillCascadeOnDelete(true);

            this.HasOptional(x => x.Produto).WithMany(x => x.CampanhasComissionamentoCondicoes)
                .HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(true);
        }
    }
}
