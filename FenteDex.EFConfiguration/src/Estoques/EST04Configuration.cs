/*
 * Maps the stock adjustment header entity to the est04_ajustes table for Entity Framework, with an
 * identity key, a composite index on date and company, and five properties left out of storage.
 * Each adjustment links to an optional fiscal document, a required company and a required user.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Estoques;

namespace FenteDex.EFConfiguration.Estoques
{
	public class EST04Configuration : EntityTypeConfiguration<AjusteEstoque>
	{
		public EST04Configuration()
		{
			// Tabela no banco de dados.
			ToTable("est04_ajustes");

			// Índice.
			this.HasIndex(x => new
			{
				x.Data,
				x.EmpresaId
			});
			// Chave primária.
			this.HasKey(x => new
			{
				x.Id
			});
			// Campos ignorados:
			Ignore(x => x.EstoqueId);
			// These ignored properties, like EstoqueId above, are never read from or written to
			// the table, so any value set on them is lost once the entity is reloaded.
			Ignore(x => x.GerarNfePerda);
			Ignore(x => x.Inventario);
			Ignore(x => x.Lmc);
			Ignore(x => x.Partida);

			// Especificações dos campos.
			Property(x => x.Id).HasColumnName("est04_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
			Property(x => x.Data).HasColumnName("est04_data")
				.IsRequired();
			Property(x => x.DfeId).HasColumnName("dfe01_id")
				.IsOptional();
			// With DatabaseGeneratedOption.None the database does not fill this key, so the
			// application must supply it before saving.
			Property(x => x.EmpresaId).HasColumnName("ent01_empresaid")
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
				.IsRequired();
			Property(x => x.Justificativa).HasColumnName("est04_justificativa")
				.IsRequired()
				.HasMaxLength(250);
			Property(x => x.Tipo).HasColumnName("est04_tipo")
				.IsOptional()
				.HasMaxLength(1);
			Property(x => x.UsuarioId).HasColumnName("seg02_id")
				.IsRequired()
				.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

			// Chaves estrangeiras.
			HasOptional<DFInformacao>(x => x.DFInformacao)
				.WithMany()
				.HasForeignKey(x => x.DfeId)
				.WillCascadeOnDelete(false);
			// No relationship here cascades, so the database rejects deleting a company, user or
			// fiscal document while an adjustment still references it.
			HasRequired<Entidade>(x => x.Empresa)
				.WithMany()
				.HasForeignKey(x => x.EmpresaId)
				.WillCascadeOnDelete(false);
			HasRequired<BaseModels.Seguranca.Usuario>(x => x.Usuario)
				.WithMany()
				.HasForeignKey(x => x.UsuarioId)
				.WillCascadeOnDelete(false);
		}
	}
}
