/*
 * Maps Cidade to aux02_cidades and ties each city to exactly one Estado.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX02Configuration : EntityTypeConfiguration<Cidade>
	{
		public AUX02Configuration()
		{
			ToTable("aux02_cidades");

			HasKey(x => x.Id);
			Property(x => x.Id).HasColumnName("aux02_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.CEP).HasColumnName("aux02_cep").HasMaxLength(8);
			// The foreign-key column reuses aux01_id, the key column name of the Estado table.
			Property(x => x.EstadoId).HasColumnName("aux01_id").IsRequired();
			Property(x => x.IDANP).HasColumnName("aux02_idanp").IsOptional().HasMaxLength(7);
			Property(x => x.Nome).HasColumnName("aux02_nome").IsRequired().HasMaxLength(60);

			// Cascade delete means removing an Estado also removes all of its Cidades.
			HasRequired(e => e.Estado).WithMany(e => e.Cidades).HasForeignKey(e => e.EstadoId).WillCascadeOnDelete();
		}
	}
}
