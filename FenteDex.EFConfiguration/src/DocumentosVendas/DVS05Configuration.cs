/*
 * Maps DVEvento to the dvs05_eventos table, keying each event under its parent Informacao and
 * storing the history and justification as required unbounded varchar text.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
	public class DVS05Configuration : EntityTypeConfiguration<DVEvento>
	{
		public DVS05Configuration()
		{
			//Table
			ToTable("dvs05_eventos");

			//PK		
			HasKey(x => new { x.InformacaoId, x.Id });

			// Neither key part is database-generated, so callers set both, and Id only has to be
			// unique within the same InformacaoId.
			Property(x => x.Id).HasColumnName("dvs05_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.InformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.DataHoraMovimento).HasColumnName("dvs05_datahoramovimento").IsRequired();
			Property(x => x.Historico).HasColumnName("dvs05_historico").HasColumnType("varchar(max)").IsRequired();
			Property(x => x.Justificativa).HasColumnName("dvs05_justificativa").HasColumnType("varchar(max)").IsRequired();
			Property(x => x.UsuarioId).HasColumnName("seg02_id").IsOptional();

			//Relationships
			HasRequired(x => x.Informacao).WithMany(x => x.Eventos).HasForeignKey(x => x.InformacaoId).WillCascadeOnDelete(true);
			// Deleting a parent Informacao cascades to its events, but this user link does not
			// cascade, so a user row that events still reference cannot be deleted.
			HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
		}
	}
}
