/*
 * Maps the Estado entity onto the aux01_estados table with Entity Framework 6's fluent API; every
 * mapping call runs in the constructor, so the rules apply once an instance is added to a model
 * builder's configurations.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX01Configuration : EntityTypeConfiguration<Estado>
	{
		public AUX01Configuration()
		{
			ToTable("aux01_estados");

			HasKey(x => x.Id);
			// DatabaseGeneratedOption.None turns off identity generation, so each new Estado must
			// carry its own Id.
			Property(x => x.Id).HasColumnName("aux01_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
			Property(x => x.LimiteComIdentNfce).HasColumnName("aux01_limitecomidentnfce").HasTotalPrecision(2).IsRequired();
			Property(x => x.LimiteSemIdentNfce).HasColumnName("aux01_limitesemidentnfce").HasTotalPrecision(2).IsRequired();
			Property(x => x.Nome).HasColumnName("aux01_nome").HasMaxLength(25).IsRequired();
			Property(x => x.PermiteCancelamentoExt).HasColumnName("aux01_permitecancelamentoext").IsRequired();
			Property(x => x.PermiteEConfNfce).HasColumnName("aux01_permiteeconfnfce").IsRequired();
			Property(x => x.PermiteEConfNfe).HasColumnName("aux01_permiteeconfnfe").IsRequired();
			// IsOptional makes both cancellation-deadline columns nullable, while every other
			// column here is required.
			Property(x => x.PrazoCancelamentoNFCe).HasColumnName("aux01_prazocancelamentonfce").IsOptional();
			Property(x => x.PrazoCancelamentoNFe).HasColumnName("aux01_prazocancelamentonfe").IsOptional();
			Property(x => x.Sigla).HasColumnName("aux01_sigla").HasMaxLength(2).IsRequired();
			Property(x => x.TaxaFCP).HasColumnName("aux01_taxafcp").IsRequired();
		}
	}
}
