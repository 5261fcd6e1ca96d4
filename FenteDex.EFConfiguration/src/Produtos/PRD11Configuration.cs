/*
 * Maps the gift entity to its table, with an identity key and optional links to a supplier and a
 * product. Three association collections stay out of the model. Cascade is off on both links, so
 * deleting a supplier or product never deletes a gift.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos;

public class PRD11Configuration : EntityTypeConfiguration<Brinde>
{
    public PRD11Configuration()
    {
        ToTable("prd11_brindes");
        HasKey(x => x.Id);

        // These collections are left out of the EF model, so no table or relationship is made for
        // them and they are not loaded or saved through this mapping.
        Ignore(x => x.AssociacoesClientes);
        Ignore(x => x.AssociacoesFPagto);
        Ignore(x => x.AssociacoesProdutos);

        Property(x => x.Id).HasColumnName("prd11_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
        Property(x => x.Descricao).HasColumnName("prd11_descricao").HasMaxLength(100).IsRequired();
        // Optional, so a gift can exist without a product.
        Property(x => x.ProdutoId).HasColumnName("prd01_produtoid").IsOptional();
        Property(x => x.FornecedorId).HasColumnName("ent01_fornecedorid").IsOptional();

        // Both relationships are optional and non-cascading, so removing a supplier or product
        // does not remove the gift rows that point to it.
        HasOptional(x => x.Fornecedor).WithMany(x => x.Brindes).HasForeignKey(x => x.FornecedorId).WillCascadeOnDelete(false);
        HasOptional(x => x.Produto).WithMany(x => x.Brindes).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(false);
    }
}
