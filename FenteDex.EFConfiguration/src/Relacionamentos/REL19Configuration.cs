/*
 * Maps a commission campaign's per-product rule to table rel19_cad10xprd01. Each row ties a
 * CampanhaComissionamento to an optional product group and an optional product, with commission
 * and target values and their type codes. Unlike the composite-key link tables, rows have their
 * own identity key, so the same campaign can appear in many rows. All three relations cascade, so
 * removing a campaign, group or product removes the rows that point to it.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Produtos;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>
    ///     REL19 configuration. </summary>
    ///-------------------------------------------------------------------------------------------------
    public class REL19Configuration : EntityTypeConfiguration<REL19_CAD10xPRD01>
    {
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the REL19Configuration class. </summary>
        ///-------------------------------------------------------------------------------------------------
        public REL19Configuration()
        {
            ToTable("rel19_cad10xprd01");

            HasKey(x => x.Id);

            // With Identity, the database assigns rel19_id on insert and EF reads it back, so the
            // caller does not supply the Id for a new row.
            Property(x => x.Id)
                .HasColumnName("rel19_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.CampanhaComissionamentoId)
                .HasColumnName("cad10_id")
                .IsRequired();

            // The group and product columns are nullable, so the mapping accepts a row with
            // either, both or neither set.
            Property(x => x.GrupoProdutoId)
                .HasColumnName("prd03_id")
                .IsOptional();

            Property(x => x.ProdutoId)
                .HasColumnName("prd01_id")
                .IsOptional();

            // AplicaSobre, TipoComissao and TipoMeta are single-character codes capped at length
            // 1.
            Property(x => x.AplicaSobre)
                .HasColumnName("rel19_aplicasobre")
                .HasMaxLength(1)
                .IsRequired();

            // Commission and target take their precision from the shared percentage extension
            // instead of a number given here.
            Property(x => x.Comissao)
                .HasColumnName("rel19_comissao")
                .HasPercentualPrecision()
                .IsRequired();

            Property(x => x.Meta)
                .HasColumnName("rel19_meta")
                .HasPercentualPrecision()
                .IsRequired();

            Property(x => x.TipoComissao)
                .HasColumnName("rel19_tipocomissao")
                .HasMaxLength(1)
                .IsRequired();

            Property(x => x.TipoMeta)
                .HasColumnName("rel19_tipometa")
                .HasMaxLength(1)
                .IsRequired();

            HasRequired(x => x.CampanhaComissionamento)
                .WithMany(x => x.CampanhasProdutos)
                .HasForeignKey(x => x.CampanhaComissionamentoId)
                .WillCascadeOnDelete();

            HasOptional(x => x.GrupoProduto)
                .WithMany(x => x.CampanhasComissionamento)
                .HasForeignKey(x => x.GrupoProdutoId)
                .WillCascadeOnDelete();

            HasOptional(x => x.Produto)
                .WithMany(x => x.CampanhasComissionamento)
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete();
        }
    }
}
