/*
 * Maps the ProdutoValorPersonalizado entity to the prd13_valorespersonalizados table for Entity
 * Framework 6 through fluent configuration. The constructor sets the key, a lookup index, the
 * properties left out of the mapping, the column names and the foreign keys to five related
 * entities. None of these relationships cascades on delete.
 */
using FenteDex.BaseModels.Produtos;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Produtos
{
    public class PRD13Configuration : EntityTypeConfiguration<ProdutoValorPersonalizado>
    {
        public PRD13Configuration()
        {
            ToTable("prd13_valorespersonalizados");
            // Id is the only key column, and its Identity option below makes the database assign
            // its value on insert.
            HasKey(x => new { x.Id });
            // This is a non-unique composite index in the order listed, so several rows may share
            // the same four values.
            HasIndex(x => new { x.DocumentoFinanceiroId, x.EntidadeId, x.ProdutoId, x.GrupoProdutoId });

            //Ignores
            Ignore(x => x.NaoUtilizaADVenda);
            // Ignored properties get no column, so EF neither saves nor loads them and they keep
            // their default values after a query unless other code fills them.
            Ignore(x => x.Descricao);
            Ignore(x => x.DocumentoFinanceiroNome);
            Ignore(x => x.EscalaValorUnitario);
            Ignore(x => x.GrupoProdutoNome);
            Ignore(x => x.IdentFid);
            Ignore(x => x.Origem);
            Ignore(x => x.ProdutoCodigo);
            Ignore(x => x.ProdutoNome);
            Ignore(x => x.Tipo);
            Ignore(x => x.TipoCartaoNome);
            Ignore(x => x.TipoNome);
            Ignore(x => x.TipoValorNome);
            Ignore(x => x.ValorVenda);

            //Propriedades
            Property(x => x.Id)
                .HasColumnName("prd13_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)
                .IsRequired();

            // CartaoTipo is a nullable string of at most five characters, and it is also the
            // foreign key to TipoCartao below.
            Property(x => x.CartaoTipo)
                .HasColumnName("tip16_id")
                .HasMaxLength(5)
                .IsOptional();

            Property(x => x.DocumentoFinanceiroId)
                .HasColumnName("aux10_id")
                .IsRequired();

            Property(x => x.EntidadeId)
                .HasColumnName("ent01_id")
                .IsRequired();

            // GrupoProdutoId and ProdutoId are both nullable, and nothing here requires either of
            // them to be set.
            Property(x => x.GrupoProdutoId)
                .HasColumnName("prd03_id")
                .IsOptional();

            Property(x => x.ProdutoId)
                .HasColumnName("prd01_id")
                .IsOptional();

            Property(x => x.TipoValor)
                .HasColumnName("prd13_tipovalor")
                .IsRequired();

            Property(x => x.Valor)
                .HasColumnName("prd13_valor")
                .HasTotalPrecision(2)
                .IsRequired();

            //Relações com outras tabelas
            HasRequired(x => x.DocumentoFinanceiro)
                .WithMany()
                .HasForeignKey(x => x.DocumentoFinanceiroId)
                .WillCascadeOnDelete(false);

            // With cascade disabled, deleting an Entidade that still has rows here fails on the
            // foreign key unless those rows are removed first.
            HasRequired(x => x.Entidade)
                .WithMany(y => y.ProdutosValoresPersonalizados)
                .HasForeignKey(x => x.EntidadeId)
                .WillCascadeOnDelete(false);

            HasOptional(x => x.GrupoProduto)
                .WithMany(y => y.ProdutosValoresPersonalizados)
                .HasForeignKey(x => x.GrupoProdutoId)
                .WillCascadeOnDelete(false);

            HasOptional(x => x.Produto)
                .WithMany(y => y.ProdutosValoresPersonalizados)
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);

            // The foreign key is the string column CartaoTipo rather than an Id-named property.
            HasOptional(x => x.TipoCartao)
                .WithMany(y => y.ProdutoValorPersonalizado)
                .HasForeignKey(x => x.CartaoTipo)
                .WillCascadeOnDelete(false);
        }
    }
}
