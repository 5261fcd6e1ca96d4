/*
 * Maps each product line of a stock adjustment to the est05_ajustesdetalhes table for Entity
 * Framework. Every row belongs to one adjustment through est04_id, the header key column named in
 * EST04Configuration. It stores cost, quantity and sale price both before and after the
 * adjustment. Every row also references a product and may reference a CFOP, a stock and a volume.
 * Deleting any of these referenced rows removes the detail rows that point to it.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Estoques
{
	public class EST05Configuration : EntityTypeConfiguration<AjusteEstoqueProduto>
	{
		public EST05Configuration()
		{
			// Tabela no banco de dados.
			ToTable("est05_ajustesdetalhes");

			// Índice.
			this.HasIndex(x => new
			{
				x.AjusteId,
				x.ProdutoId,
				x.EstoqueId,
				x.VolumeId
			});
			// Chave primária.
			this.HasKey(x => new
			{
				x.ItemId
			});
			// Campos ignorados:
			Ignore(x => x.ProdutoCodigo);
			// These product display fields, like ProdutoCodigo above, have no column, so they come
			// back empty after a load unless code fills them.
			Ignore(x => x.ProdutoDescricao);
			Ignore(x => x.UnidadeMedidaId);

			// Especificações dos campos.
			Property(x => x.ItemId).HasColumnName("est05_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
			// AjusteId uses the same column name as the header key in EST04Configuration, which
			// ties each detail row to exactly one adjustment.
			Property(x => x.AjusteId).HasColumnName("est04_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			// HasMaxLength applies only to string properties, so the CFOP key here is text of at
			// most four characters.
			Property(x => x.CfopId).HasColumnName("aux03_id")
				.IsOptional()
				.HasMaxLength(4);
			// Each figure is kept as a pair, the adjusted value and the value before adjustment:
			// Custo/CustoAnterior, Quantidade/QuantidadeAnterior and
			// PrecoVenda/PrecoVendaAnterior.
			Property(x => x.Custo).HasColumnName("est05_custoajuste")
				.HasTotalPrecision(2)
				.IsRequired();
			Property(x => x.CustoAnterior).HasColumnName("est05_custoinicial")
				.HasTotalPrecision(2)
				.IsRequired();
			// EstoqueId and VolumeId are optional, so a detail row may name neither a stock nor a
			// volume.
			Property(x => x.EstoqueId).HasColumnName("est01_id")
				.IsOptional()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.MargemLucro).HasColumnName("est05_margemlucro")
				.HasPercentualPrecision()
				.IsRequired();
			// Precision 18, 9 allows 18 digits with 9 after the decimal point, so the integer part
			// holds at most 9 digits, e.g. 123456789.123456789.
			Property(x => x.PrecoVenda).HasColumnName("est05_precovendanovo")
				.IsRequired()
				.HasPrecision(18, 9);
			Property(x => x.PrecoVendaAnterior).HasColumnName("est05_precovendaoriginal")
				.IsRequired()
				.HasPrecision(18, 9);
			Property(x => x.ProdutoId).HasColumnName("prd01_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.Quantidade).HasColumnName("est05_quantidadeajuste")
				.HasQuantityPrecision()
				.IsRequired();
			Property(x => x.QuantidadeAnterior).HasColumnName("est05_quantidadeinicial")
				.HasQuantityPrecision()
				.IsRequired();
			Property(x => x.VolumeId).HasColumnName("est09_id")
				.IsOptional()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

			// Chaves estrangeiras.
			HasRequired(x => x.Ajuste)
				.WithMany(x => x.Produtos)
				.HasForeignKey(x => x.AjusteId)
				.WillCascadeOnDelete(true);
			// Like the Ajuste link above, which also fills Ajuste.Produtos, every relationship
			// here cascades, so deleting a CFOP, stock, product or volume deletes every detail row
			// that references it.
			HasOptional(x => x.Cfop)
				.WithMany()
				.HasForeignKey(x => x.CfopId)
				.WillCascadeOnDelete(true);
			HasOptional(x => x.Estoque)
				.WithMany()
				.HasForeignKey(x => x.EstoqueId)
				.WillCascadeOnDelete(true);
			HasRequired(x => x.Produto)
				.WithMany()
				.HasForeignKey(x => x.ProdutoId)
				.WillCascadeOnDelete(true);
			HasOptional(x => x.Volume)
				.WithMany()
				.HasForeignKey(x => x.VolumeId)
				.WillCascadeOnDelete(true);
		}
	}
}
