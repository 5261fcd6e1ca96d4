/*
 * Maps NCM to aux04_ncms with an 8-character string key and a required description; no
 * relationships are configured from this side.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX04Configuration : EntityTypeConfiguration<NCM>
	{
		public AUX04Configuration()
		{
			ToTable("aux04_ncms");

			HasKey(x => x.Id);
			Property(x => x.Id).HasColumnName("aux04_id").HasMaxLength(8).IsRequired();
			Property(x => x.Descricao).HasColumnName("aux04_descricao").HasMaxLength(2000).IsRequired();
		}
	}
}
