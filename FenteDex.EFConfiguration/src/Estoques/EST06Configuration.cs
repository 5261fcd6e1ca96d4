/*
 * Maps a stock transfer between two stocks to the est06_transferencias table for Entity Framework.
 * It has an identity key and records the date, an optional note, an optional fiscal document id
 * and the responsible party. Origin and destination stocks are required links with no cascade. The
 * required user link cascades on delete. The transferred products and the company and description
 * fields are not stored by this mapping.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos.Lists;

namespace FenteDex.EFConfiguration.Estoques
{
	public class EST06Configuration : EntityTypeConfiguration<TransferenciaEstoque>
	{
		public EST06Configuration()
		{
			// Tabela no banco de dados.
			ToTable("est06_transferencias");

			// Chave primária.
			this.HasKey(x => new
			{
				x.Id
			});
			// Campos ignorados:
			Ignore(x => x.DescricaoDestino);
			// Produtos is among the ignored properties, so transfer items are not saved through
			// this table; the company ids and descriptions are not stored either.
			Ignore(x => x.DescricaoOrigem);
			Ignore(x => x.EmpresaDestinoId);
			Ignore(x => x.EmpresaOrigemId);
			Ignore(x => x.Produtos);

			// Especificações dos campos.
			Property(x => x.Id).HasColumnName("est06_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
			Property(x => x.Data).HasColumnName("est06_data")
				.IsRequired();
			// Origin and destination both reference the stock table, so they use the distinct
			// columns est01_id_Destino and est01_id_Origem to keep the two foreign keys apart.
			Property(x => x.EstoqueDestinoId).HasColumnName("est01_id_Destino")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.EstoqueOrigemId).HasColumnName("est01_id_Origem")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.GerarNFe).HasColumnName("est06_gerarnfe")
				.IsOptional();
			// NFeId and ResponsavelId are plain nullable columns; this class configures no
			// relationship for either of them.
			Property(x => x.NFeId).HasColumnName("dfe01_id")
				.IsOptional();
			Property(x => x.Observacao).HasColumnName("est06_observacao")
				.IsOptional()
				.HasMaxLength(250);
			Property(x => x.ResponsavelId).HasColumnName("ent01_responsavelid")
				.IsOptional();
			Property(x => x.UsuarioId).HasColumnName("seg02_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

			// Chaves estrangeiras.
			HasRequired(x => x.EstoqueDestino)
				.WithMany()
				.HasForeignKey(x => x.EstoqueDestinoId)
				.WillCascadeOnDelete(false);
			// Neither stock link cascades, so a stock still named as origin or destination of a
			// transfer cannot be deleted.
			HasRequired(x => x.EstoqueOrigem)
				.WithMany()
				.HasForeignKey(x => x.EstoqueOrigemId)
				.WillCascadeOnDelete(false);
			// Unlike the stock links, this one cascades, so deleting a user also deletes every
			// transfer recorded under that user.
			HasRequired(x => x.Usuario)
				.WithMany()
				.HasForeignKey(x => x.UsuarioId)
				.WillCascadeOnDelete(true);
		}
	}
}
