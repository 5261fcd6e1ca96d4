/*
 * Maps IBPTax to aux06_ibptax, keyed by state, exception and NCM together, with a one-way required
 * link to Estado.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX06Configuration : EntityTypeConfiguration<IBPTax>
	{
		public AUX06Configuration()
		{
			ToTable("aux06_ibptax");

			// The composite key allows one row per combination of EstadoId, Excecao and NCMId; the
			// anonymous type's member order sets the key column order.
			HasKey(x => new { x.EstadoId, x.Excecao, x.NCMId });
			Property(x => x.EstadoId).HasColumnName("aux01_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.Excecao).HasColumnName("aux06_excecao").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.NCMId).HasColumnName("aux04_id").HasMaxLength(8).IsRequired();
			Property(x => x.Chave).HasColumnName("aux06_chave").HasMaxLength(6).IsRequired();
			Property(x => x.Estadual).HasColumnName("aux06_estadual").IsRequired();
			Property(x => x.Importado).HasColumnName("aux06_importado").IsRequired();
			Property(x => x.Municipal).HasColumnName("aux06_municipal").IsRequired();
			Property(x => x.Nacional).HasColumnName("aux06_nacional").IsRequired();
			Property(x => x.Vencimento).HasColumnName("aux06_vencimento").IsRequired();

			// WithMany() without a collection keeps the link one-way, and disabled cascade makes
			// deleting an Estado fail while IBPTax rows still reference it.
			HasRequired(i => i.Estado).WithMany().HasForeignKey(i => i.EstadoId).WillCascadeOnDelete(false);
		}
	}
}
