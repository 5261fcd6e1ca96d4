/*
 * Maps Tributo to aux07_tributos and links each tax to a required TipoTributo through the tip05_id
 * column.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX07Configuration : EntityTypeConfiguration<Tributo>
	{
		public AUX07Configuration()
		{
			ToTable("aux07_tributos");

			HasKey(x => x.Id);
			// String key of up to 10 characters, supplied by the caller.
			Property(x => x.Id).HasColumnName("aux07_id").HasMaxLength(10).IsRequired();
			Property(x => x.CompoemCusto).HasColumnName("aux07_compoemcusto").IsRequired();
			// CRT is the only nullable column in this mapping.
			Property(x => x.CRT).HasColumnName("aux07_crt").HasMaxLength(10).IsOptional();
			Property(x => x.Nome).HasColumnName("aux07_nome").HasMaxLength(30).IsRequired();
			Property(x => x.PermiteTribPorUF).HasColumnName("aux07_permitetribporuf").IsRequired();
			Property(x => x.PossuiCST).HasColumnName("aux07_possuicst").IsRequired();
			Property(x => x.TipoTributoId).HasColumnName("tip05_id").HasMaxLength(1).IsRequired();

			// With cascade disabled, deleting a TipoTributo that still has Tributos is rejected
			// instead of removing them.
			HasRequired(x => x.TipoTributo).WithMany(x => x.Tributos).HasForeignKey(x => x.TipoTributoId).WillCascadeOnDelete(false);
		}
	}
}
