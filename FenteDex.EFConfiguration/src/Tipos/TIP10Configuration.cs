/*
 * Maps TPLancamentoCaixa to table tip10_lancamentoscaixa, keyed by a string of at most 3
 * characters, with an optional link to a DocumentoFinanceiro.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP10Configuration : EntityTypeConfiguration<TPLancamentoCaixa>
    {
        public TIP10Configuration()
        {
            ToTable("tip10_lancamentoscaixa");
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("tip10_id").HasMaxLength(3).IsRequired();
            // Acao holds one character, and AcaoTesouraria, which may be null, is also one
            // character.
            Property(x => x.Acao).HasColumnName("tip10_acao").HasMaxLength(1).IsRequired();
            Property(x => x.AcaoCTX).HasColumnName("tip10_acaoctx").HasMaxLength(240).IsOptional();
            Property(x => x.AcaoTesouraria).HasColumnName("tip10_acaotesouraria").HasMaxLength(1).IsOptional();
            Property(x => x.CompoemTotal).HasColumnName("tip10_compoemtotal").IsRequired();
            Property(x => x.Descricao).HasColumnName("tip10_descricao").HasMaxLength(60).IsRequired();
            Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsOptional();
            Property(x => x.NaoTotalizarQuandoManual).HasColumnName("tip10_naototalizarquandomanual").IsRequired();
            Property(x => x.PermiteLancamentoCego).HasColumnName("tip10_permitelancamentocego").IsRequired();
            Property(x => x.PermiteLancamentoManual).HasColumnName("tip10_permitelancamentomanual").IsRequired();
            Property(x => x.PermitidoPDV).HasColumnName("tip10_permitidopdv").IsRequired();
            // ViasImpressao has no length limit and may be null.
            Property(x => x.ViasImpressao).HasColumnName("tip10_viasimpressao").IsOptional();

            // The relationship has no back-collection. No cascade is set, and EF6 does not cascade
            // deletes on optional relationships by default.
            HasOptional(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId);
        }
    }
}
