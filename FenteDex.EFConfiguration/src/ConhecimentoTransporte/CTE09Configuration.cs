/*
 * Maps CTeImposto to cte09_impostos as a one-to-one dependent of its Informacao, sharing that
 * entity's key instead of owning one. The property rules set column names, lengths, nullability
 * and decimal precision through the FenteDex.EFLibrary.Extensions helpers, and the closing
 * relationship call ties the key to the principal.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.ConhecimentoTransporte;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE09Configuration : EntityTypeConfiguration<CTeImposto>
    {
        public CTE09Configuration()
        {
            ToTable("cte09_impostos");
            
            HasKey(x => new { x.Id });
            Ignore(x => x.CstIcmsSelect);

            // Key generation is off because Id doubles as the foreign key to Informacao, so its
            // value must be copied from the principal rather than produced by the database.
            Property(x => x.Id).HasColumnName("cte01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();            
            Property(x => x.AliquotaIcms).HasColumnName("cte08_aliquotaicms").HasPercentualPrecision().IsRequired();
            Property(x => x.BaseCalculo).HasColumnName("cte08_basecalculo").HasTotalPrecision(2).IsRequired();
            Property(x => x.BaseCalculoInterestadual).HasColumnName("cte08_basecalculoInterestadual").HasTotalPrecision(2).IsRequired();
            Property(x => x.AliquotaReducaoBaseCalculo).HasColumnName("cte08_aliquotareducaobasecalculo").HasTotalPrecision(2).IsRequired();
            // Together with InformacoesAdicionais, these are the only nullable columns. Every
            // other property is NOT NULL, so each insert needs values for all of them.
            Property(x => x.CobrancaIcmsInterestadual).HasColumnName("cte08_cobrancaicmsinterestadual").IsOptional();
            Property(x => x.CstIcms).HasColumnName("cte08_csticms").HasMaxLength(2).IsRequired();
            Property(x => x.CstIcmsDescricao).HasColumnName("cte08_csticmsDescricao").HasMaxLength(60).IsRequired();
            Property(x => x.InformacoesAdicionais).HasColumnName("cte08_informacoesadicionais").HasMaxLength(2000).IsOptional();            
            Property(x => x.PartilhaUfInternaAliquota).HasColumnName("cte08_partilhaufinternaaliquota").HasPercentualPrecision().IsRequired();
            Property(x => x.PartilhaUfTerminoAliquota).HasColumnName("cte08_partilhaufterminoaliquota").HasPercentualPrecision().IsRequired();
            Property(x => x.ValorCreditoOutros).HasColumnName("cte08_valorcreditooutros").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorIcms).HasColumnName("cte08_valoricms").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorIcmsUfPartilhaInicio).HasColumnName("cte08_valoricmsUfPartilhaInicio").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorIcmsUfInterna).HasColumnName("cte08_valoricmsUfInterna").HasTotalPrecision(2).IsRequired();

            // WithRequiredDependent makes CTeImposto the dependent side, so its Id is the foreign
            // key. With cascade on, deleting an Informacao also deletes its tax row.
            HasRequired(e => e.Informacao).WithRequiredDependent(e => e.Imposto).WillCascadeOnDelete(true);
        }
    }
}
