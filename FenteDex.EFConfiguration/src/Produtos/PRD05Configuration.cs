/*
 * Maps the ProdutoCusto entity to the prd05_custos table through Entity Framework 6 fluent
 * configuration. Each row is keyed by product, company, movement date, origin and origin id, and
 * it holds initial, moved and final quantities and costs along with a history text. Two required
 * links, to Empresa and to Produto, have cascade delete turned off.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.EFLibrary.Extensions;

using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.EFConfiguration.Produtos
{
    public class PRD05Configuration : EntityTypeConfiguration<ProdutoCusto>
    {
        public PRD05Configuration()
        {
            ToTable("prd05_custos");
            // CONTROLES E CHAVE --------------------------------------------------------------
            HasIndex(x => new {x.ProdutoId, x.EmpresaId, x.DataMovimento, x.Origem, x.OrigemId}).IsUnique();
            // The key has five columns, in the order of the anonymous type's members. Inserting a
            // second row with the same five values fails, so one origin can record only one row
            // per product, company and date.
            HasKey(x => new {x.ProdutoId, x.EmpresaId, x.DataMovimento, x.Origem, x.OrigemId});

            Property(x => x.DataMovimento).IsRequired().HasColumnName("prd05_datamovimento"); // DataMovimento
            // DatabaseGeneratedOption.None makes Entity Framework send the EmpresaId and ProdutoId
            // values supplied by the code, so both must be set before insert.
            Property(x => x.EmpresaId).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("ent01_empresaid"); // EmpresaId
            Property(x => x.ProdutoId).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("prd01_id"); // ProdutoId

            // CAMPOS -------------------------------------------------------------------------
            Property(x => x.CustoReal).HasQuantityPrecision().IsRequired().HasColumnName("prd05_custoreal"); // CustoReal
            Property(x => x.CustoFinal).HasQuantityPrecision().IsRequired().HasColumnName("prd05_custofinal"); // CustoFinal
            Property(x => x.CustoInicial).HasQuantityPrecision().IsRequired().HasColumnName("prd05_custoinicial"); // CustoInicial
            Property(x => x.Historico).HasMaxLength(1000).HasColumnName("prd05_historico").IsRequired(); // Historico
            // Origem and OrigemId are part of the key, so they are required and limited to 7 and
            // 68 characters.
            Property(s => s.Origem).HasMaxLength(7).HasColumnName("sis06_id").IsRequired(); // Origem
            Property(s => s.OrigemId).HasMaxLength(68).HasColumnName("prd05_origemid").IsRequired(); // OrigemId
            Property(x => x.Quantidade).HasQuantityPrecision().IsRequired().HasColumnName("prd05_quantidade"); // Quantidade
            Property(x => x.QuantidadeFinal).HasQuantityPrecision().IsRequired().HasColumnName("prd05_quantidadefinal"); // QuantidadeFinal
            Property(x => x.QuantidadeInicial).HasQuantityPrecision().IsRequired().HasColumnName("prd05_quantidadeinicial"); // QuantidadeInicial
            
            // RELACIONAMENTOS -------------------------------------------------------------------
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false); // Empresa
            // Produto exposes these rows through its Saldos collection. Empresa has no back
            // collection, and neither delete cascades to the cost rows.
            HasRequired(x => x.Produto).WithMany(x => x.Saldos).HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(false); // Produto
        }
    }
}
