/*
 * Maps Referencia to the ent06_referencias table with an identity key and the bank, account, name
 * and phone columns with their lengths. It also sets two links: an optional one to a bank record
 * and a required one to the owning entity, whose Referencias collection lists these rows. TipoNome
 * is kept out of the table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT06Configuration : EntityTypeConfiguration<Referencia>
    {
        public ENT06Configuration()
            : base()
        {
            ToTable("ent06_referencias");

            HasKey(x => new { x.Id });

			#region Ignora Campos não utilizados

			Ignore(x => x.TipoNome);

			#endregion Ignora Campos não utilizados


			#region Propriedades básicas

			// Identity key: leave it unset on insert and the database fills it in.
			Property(x => x.Id)
				.HasColumnName("ent06_id")
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
				.IsRequired();

			Property(x => x.Agencia)
				.HasColumnName("ent06_agencia")
				.HasMaxLength(10)
				.IsOptional();

			// BancoId is the text foreign key of the Banco link below, at most 3 characters, and
			// stays null when no bank is linked.
			Property(x => x.BancoId)
				.HasColumnName("aux09_id")
				.HasMaxLength(3)
				.IsOptional();

			Property(x => x.ContaCorrente)
				.HasColumnName("ent06_contacorrente")
				.HasMaxLength(10)
				.IsOptional();

			Property(x => x.ContaCorrenteDV)
				.HasColumnName("ent06_contacorrenteDV")
				.HasMaxLength(1)
				.IsOptional();

			Property(x => x.Identificacao)
				.HasColumnName("ent06_identificacao")
				.HasMaxLength(135)
				.IsOptional();

			Property(x => x.EntidadeId)
				.HasColumnName("ent01_id")
				.IsRequired();

			Property(x => x.Nome)
				.HasColumnName("ent06_nome")
				.HasMaxLength(100)
				.IsOptional();

			Property(x => x.Telefone1)
				.HasColumnName("ent06_telefone1")
				.HasMaxLength(15)
				.IsOptional();

			Property(x => x.Telefone2)
				.HasColumnName("ent06_telefone2")
				.HasMaxLength(15)
				.IsOptional();

			Property(x => x.Tipo)
				.HasColumnName("ent06_tipo")
				.IsRequired();

			// varchar(max) gives a non-Unicode column of unlimited length instead of the default
			// Unicode string type.
			Property(x => x.Observacao)
				.HasColumnName("ent06_observacao")
				.HasColumnType("varchar(max)")
				.IsOptional();
			#endregion Propriedades básicas

			#region Tabelas de referência

			// WithMany() with no argument means the bank type has no collection pointing back to
			// references.
			HasOptional(x => x.Banco)
				.WithMany()
				.HasForeignKey(x => x.BancoId)
				.WillCascadeOnDelete(false);

			// Because the link is required, EntidadeId must hold an existing entity id. Cascade is
			// off, so deleting that entity does not delete its references.
			HasRequired(x => x.Entidade)
				.WithMany(x => x.Referencias)
				.HasForeignKey(x => x.EntidadeId)
				.WillCascadeOnDelete(false);


			#endregion Tabelas de referência
		}
	}
}
