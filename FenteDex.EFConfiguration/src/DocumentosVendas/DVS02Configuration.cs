/*
 * Maps each sale-document line item, DVProduto, to the dvs02_produtos table for Entity Framework
 * 6. An item is identified by its header id plus its own id, and fuel supply records and
 * negotiation rows point back at the item through that same pair. Removing a header cascades to
 * its items, and removing an item cascades to the rows attached to it. Links to product, unit and
 * technical sheet do not cascade.
 */
using FenteDex.BaseModels.DocumentosVendas;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
    public class DVS02Configuration : EntityTypeConfiguration<DVProduto>
    {
        public DVS02Configuration()
        {
            this.ToTable("dvs02_produtos");
            // The composite key is ordered InformacaoId then Id, and the two-part foreign keys
            // below are matched to it in that same order.
            this.HasKey(x => new { x.InformacaoId, x.Id });

            this.Ignore(x => x.Combustivel);
            this.Ignore(x => x.EscalaQuantidade);
            this.Ignore(x => x.EscalaValorUnitario);
            this.Ignore(x => x.TipoId);

            // Neither key column is generated by the database, so code must assign both before
            // inserting; an Id may repeat under different headers but not within one.
            this.Property(x => x.Id).HasColumnName("dvs02_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            this.Property(x => x.InformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            this.Property(x => x.CheckData).HasColumnName("dvs02_conferenciadata").IsOptional();
            this.Property(x => x.CheckUsuario).HasColumnName("seg02_conferenciausuario").IsOptional();
            this.Property(x => x.CodigoGTIN).HasColumnName("dvs02_codigogtin").HasMaxLength(14).IsOptional();
            this.Property(x => x.ProdutoCodigo).HasColumnName("dvs02_produtocodigo").HasMaxLength(14).IsRequired();
            this.Property(x => x.FichaTecnicaId).HasColumnName("prd07_id").IsOptional();
            this.Property(x => x.ProdutoDescricao).HasColumnName("dvs02_produtodescricao").HasMaxLength(60).IsRequired();
            this.Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();
            this.Property(x => x.Quantidade).HasColumnName("dvs02_quantidade").HasQuantityPrecision().IsRequired();
            // The Default annotation with value 1 is model metadata only and does not set the
            // property on a new object in memory.
            this.Property(x => x.QuantidadeEmbalagem).HasColumnName("dvs02_quantidadeEmbalagem").HasQuantityPrecision().HasColumnAnnotation("Default", 1).IsRequired();
            this.Property(x => x.QuantidadeImpresso).HasColumnName("dvs02_quantidadeimpresso").IsRequired();
            this.Property(x => x.TotalBruto).HasColumnName("dvs02_totalbruto").HasTotalPrecision(2).IsRequired();
            this.Property(x => x.TotalLiquido).HasColumnName("dvs02_totalliquido").HasTotalPrecision(2).IsRequired();
            this.Property(x => x.UnidadeId).HasColumnName("cad01_id").HasMaxLength(6).IsRequired();
            this.Property(x => x.ValorAcrescimo).HasColumnName("dvs02_valoracrescimo").HasTotalPrecision(2).IsRequired();
            this.Property(x => x.ValorDesconto).HasColumnName("dvs02_valordesconto").HasTotalPrecision(2).IsRequired();
            this.Property(x => x.ValorFrete).HasColumnName("dvs02_valorfrete").HasTotalPrecision(2).IsRequired();
            this.Property(x => x.ValorUnitario).HasColumnName("dvs02_valorunitario").HasUnitPrecision().IsRequired();
            this.Property(x => x.ValorUnitarioOriginal).HasColumnName("dvs02_valorunitariooriginal").HasUnitPrecision().IsRequired();

            // The relationship is optional on the supply side, so a supply record's two
            // foreign-key columns may be empty; the cascade removes only records pointing at the
            // deleted item.
            this.HasMany(x => x.Abastecimentos).WithOptional().HasForeignKey(x => new { x.DocumentoVendaId, x.DocumentoVendaItemId }).WillCascadeOnDelete(true);
            this.HasOptional(x => x.FichaTecnica).WithMany().HasForeignKey(x => x.FichaTecnicaId).WillCascadeOnDelete(false);
            // Being the inverse of the header's Produtos collection, items added to that
            // collection on a tracked header receive its InformacaoId when saved.
            this.HasRequired(x => x.Informacao).WithMany(y => y.Produtos).HasForeignKey(x => x.InformacaoId).WillCascadeOnDelete(true);
            // Negotiation rows must always belong to an item; their InformacaoId and ItemId pair
            // points at this item's composite key.
            this.HasMany(x => x.NegociacoesAD).WithRequired().HasForeignKey(a => new { a.InformacaoId, a.ItemId }).WillCascadeOnDelete(true);
            this.HasRequired(x => x.Produto).WithMany().HasForeignKey(x => x.ProdutoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.UnidadeMedida).WithMany().HasForeignKey(x => x.UnidadeId).WillCascadeOnDelete(false);
            // The checking user relationship does not cascade, so deleting a user leaves the items
            // that user checked in place.
            this.HasOptional(x => x.UsuarioConferencia).WithMany().HasForeignKey(x => x.CheckUsuario).WillCascadeOnDelete(false);
        }
    }

}//end namespace FenteDex.EFConfiguration.DocumentosVendas
