/*
 * Maps ClassificacaoTributaria to aux19_classificacaotributaria: a string key, a CST code,
 * validity dates kept as short text, a long list of required indicator flags, two reduction
 * percentages and several unbounded text fields.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX19Configuration : EntityTypeConfiguration<ClassificacaoTributaria>
	{
		public AUX19Configuration()
		{
			ToTable("aux19_classificacaotributaria");

			HasKey(x => x.Id);
			Property(x => x.Id).HasColumnName("aux19_id").HasMaxLength(10).IsRequired();
			// CstId is stored in a column named aux08_id, following the aux01_id and aux04_id
			// pattern of naming a reference column after another table's key.
			Property(x => x.CstId).HasColumnName("aux08_id").HasMaxLength(3).IsRequired();
			// HasColumnType("varchar(max)") replaces EF's default nvarchar mapping with unbounded
			// non-Unicode text.
			Property(x => x.Descricao).HasColumnName("aux19_descricao").HasColumnType("varchar(max)").IsRequired();
			// HasMaxLength applies only to string or byte-array properties, so the three dates are
			// kept as values of at most 10 characters rather than as date columns.
			Property(x => x.DtAtualizacao).HasColumnName("aux19_dtatualizacao").HasMaxLength(10).IsOptional();
			Property(x => x.DtFimVigencia).HasColumnName("aux19_dtfimvigencia").HasMaxLength(10).IsOptional();
			// DtInicioVigencia maps to aux19_dtvigencia, a column name not derived from the
			// property name.
			Property(x => x.DtInicioVigencia).HasColumnName("aux19_dtvigencia").HasMaxLength(10).IsOptional();
			// Every Ind flag through IndTributacaoRegular is marked required, so none may be null
			// in the table.
			Property(x => x.IndBPe).HasColumnName("aux19_indbpe").IsRequired();
			Property(x => x.IndBPeTA).HasColumnName("aux19_indbpeta").IsRequired();
			Property(x => x.IndBPeTM).HasColumnName("aux19_indbpetm").IsRequired();
			Property(x => x.IndCreditoPresumido).HasColumnName("aux19_indcreditopresumido").IsRequired();
			Property(x => x.IndCTe).HasColumnName("aux19_indcte").IsRequired();
			Property(x => x.IndCTeOS).HasColumnName("aux19_indcteos").IsRequired();
			Property(x => x.IndEstornoCredito).HasColumnName("aux19_indestornocredito").IsRequired();
			Property(x => x.IndDERE).HasColumnName("aux19_inddere").IsRequired();
			Property(x => x.IndMonofasico).HasColumnName("aux19_indmonofasico").IsRequired();
			Property(x => x.IndMonofasicoDiferimento).HasColumnName("aux19_indmonofasicodiferimento").IsRequired();
			Property(x => x.IndMonofasicoRetencao).HasColumnName("aux19_indmonofasicoretencao").IsRequired();
			Property(x => x.IndMonofasicoRetido).HasColumnName("aux19_indmonofasicoretido").IsRequired();
			Property(x => x.IndNF3e).HasColumnName("aux19_indnf3e").IsRequired();
			Property(x => x.IndNFAg).HasColumnName("aux19_indnfag").IsRequired();
			Property(x => x.IndNFCe).HasColumnName("aux19_indnfce").IsRequired();
			Property(x => x.IndNFCom).HasColumnName("aux19_indnfcom").IsRequired();
			Property(x => x.IndNFe).HasColumnName("aux19_indnfe").IsRequired();
			Property(x => x.IndNFeABI).HasColumnName("aux19_indnfeabi").IsRequired();
			Property(x => x.IndNFGas).HasColumnName("aux19_indnfgas").IsRequired();
			Property(x => x.IndNFSe).HasColumnName("aux19_indnfse").IsRequired();
			Property(x => x.IndNFSeVia).HasColumnName("aux19_indnfsevia").IsRequired();
			Property(x => x.IndTributacaoRegular).HasColumnName("aux19_indtributacaoregular").IsRequired();
			Property(x => x.LeiComplementar).HasColumnName("aux19_leicomplementar").HasColumnType("varchar(max)").IsOptional();
			Property(x => x.Nome).HasColumnName("aux19_nome").HasColumnType("varchar(max)").IsRequired();
			// HasPercentualPrecision comes from FenteDex.EFLibrary.Extensions; with neither
			// IsRequired nor IsOptional, nullability of both percentage columns follows their CLR
			// types.
			Property(x => x.PercentualReducaoCBS).HasColumnName("aux19_percentualreducaocbs").HasPercentualPrecision();
			Property(x => x.PercentualReducaoIBS).HasColumnName("aux19_percentualreducaoibs").HasPercentualPrecision();
			Property(x => x.Redacao).HasColumnName("aux19_redacao").HasColumnType("varchar(max)").IsOptional();
			Property(x => x.TipoDeAliquota).HasColumnName("aux19_tipodealiquota").HasColumnType("varchar(max)").IsRequired();
		}
	}
}
