/*
 * Maps CEST to aux05_cest and declares its one-to-many link to the NCMs collection.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX05Configuration : EntityTypeConfiguration<CEST>
	{
		public AUX05Configuration()
		{
			ToTable("aux05_cest");

			HasKey(x => x.Id);
			Property(x => x.Id).HasColumnName("aux05_id").HasMaxLength(7).IsRequired();
			Property(x => x.Descricao).HasColumnName("aux05_descricao").HasMaxLength(650).IsRequired();
			// Each NCMs element needs a CEST through CESTId, and deleting a CEST deletes those
			// elements too.
			HasMany(n => n.NCMs).WithRequired(n => n.CEST).HasForeignKey(x => x.CESTId).WillCascadeOnDelete();
		}
	}
}
