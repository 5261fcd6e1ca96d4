using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    /// <summary>
    /// Maps ContaCorrenteParametro onto fin12_contascorrentes-parametros. The key is the account's
    /// fin07_id; the link to the account is set in FIN07 and the one to the due-date customisation
    /// in FIN20.
    /// </summary>
    public class FIN12Configuration : EntityTypeConfiguration<ContaCorrenteParametro>
    {
        public FIN12Configuration()
        {
            // The table name contains hyphens, so hand-written SQL has to quote it, for example
            // [fin12_contascorrentes-parametros]. SQL that Entity Framework generates quotes names
            // itself.
            ToTable("fin12_contascorrentes-parametros");
            HasKey(x => x.Id);

            // Derived from TaxaAoMes when loaded; it has no column.
            Ignore(x => x.UtilizarTaxaPersonalizada);

            // Generation is off because the key is the account's own fin07_id, assigned in code.
            // Each account can therefore have at most one parameter row.
            Property(x => x.Id).HasColumnName("fin07_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.AuxiliarPix).HasColumnName("fin12_auxiliarpix").HasMaxLength(100).IsOptional();
            Property(x => x.BloqueioAutomaticoDocumentosVencidos).HasColumnName("fin12_bloqueioautomaticodocumentosvencidos").IsRequired();
            Property(x => x.Carencia).HasColumnName("fin12_carencia").IsRequired();
            Property(x => x.CarenciaBloqueioAutomatico).HasColumnName("fin12_carenciabloqueioautomatico").IsRequired();
            Property(x => x.CarenciaDiaPagamento).HasColumnName("fin12_carenciadiapagamento").IsRequired();
            Property(x => x.Carteira).HasColumnName("fin12_carteira").HasMaxLength(10).IsOptional();
            // The certificate and its temporary Tem, Cer, Crt, Csr, Key and Pem columns use
            // IsMaxLength and have no length limit. The other Pix text fields are capped at 10 to
            // 500 characters.
            Property(x => x.CertificadoDigitalPix).HasColumnName("fin12_certificadodigitalpix").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixExtensao).HasColumnName("fin12_certificadodigitalpixextensao").HasMaxLength(10).IsOptional();
            Property(x => x.CertificadoDigitalPixSenha).HasColumnName("fin12_certificadodigitalpixsenha").HasMaxLength(100).IsOptional();
            Property(x => x.CertificadoDigitalPixTempBankStr).HasColumnName("fin12_certificadodigitalpixtempbankstr").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixTempCer).HasColumnName("fin12_certificadodigitalpixtempcer").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixTempCrt).HasColumnName("fin12_certificadodigitalpixtempcrt").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixTempCsr).HasColumnName("fin12_certificadodigitalpixtempcsr").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixTempKey).HasColumnName("fin12_certificadodigitalpixtempkey").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixTempPem).HasColumnName("fin12_certificadodigitalpixtemppem").IsMaxLength().IsOptional();
            Property(x => x.CertificadoDigitalPixValidade).HasColumnName("fin12_certificadodigitalpixvalidade").IsOptional();
            Property(x => x.ChavePix).HasColumnName("fin12_chavepix").HasMaxLength(100).IsOptional();
            Property(x => x.ClientApplicationPix).HasColumnName("fin12_clientapplicationpix").HasMaxLength(500).IsOptional();
            Property(x => x.ClientIdPix).HasColumnName("fin12_clientidpix").HasMaxLength(500).IsOptional();
            Property(x => x.ClientSecretPix).HasColumnName("fin12_clientsecretpix").HasMaxLength(500).IsOptional();
            Property(x => x.Cnab).HasColumnName("fin12_cnab").HasMaxLength(3).IsOptional();
            Property(x => x.CobrarAPartir).HasColumnName("fin12_cobrarapartir").HasMaxLength(10).IsOptional();
            Property(x => x.Contrato).HasColumnName("fin12_contrato").HasMaxLength(20).IsOptional();
            Property(x => x.Convenio).HasColumnName("fin12_convenio").HasMaxLength(20).IsOptional();
            Property(x => x.ConverterPercentualEmValor).HasColumnName("fin12_converterpercentualemvalor").IsRequired();
            Property(x => x.DiaFechamentoFatura).HasColumnName("fin12_diafechamentofatura").IsOptional();
            Property(x => x.DiaVencimento).HasColumnName("fin12_diavencimento").IsOptional();
            Property(x => x.GerarTituloFinanceiroVenda).HasColumnName("fin12_gerartitulofinanceirovenda").IsRequired();
            // The Pix enable flag is optional, unlike the Permite and Permitir flags below, so its
            // column allows null.
            Property(x => x.HabilitadoPix).HasColumnName("fin12_habilitadopix").IsOptional();
            Property(x => x.Instrucoes).HasColumnName("fin12_instrucoes").HasMaxLength(500).IsOptional();
            // Interest, fine and the monthly rate all use percentual precision. TaxaAoMes also
            // feeds the ignored UtilizarTaxaPersonalizada, so changing its mapping affects that
            // derived value.
            Property(x => x.JurosTaxa).HasColumnName("fin12_jurostaxa").HasPercentualPrecision().IsRequired();
            Property(x => x.MultaTaxa).HasColumnName("fin12_multataxa").HasPercentualPrecision().IsRequired();
            Property(x => x.PermiteCheque).HasColumnName("fin12_permitecheque").IsRequired();
            Property(x => x.PermitirCobrancaJuros).HasColumnName("fin12_permitircobrancajuros").IsRequired();
            Property(x => x.PermitirGerarFaturas).HasColumnName("fin12_permitirgerarfaturas").IsRequired();
            Property(x => x.PermiteInformarNsuAutorizacaoPix).HasColumnName("fin12_permiteinformarnsuautorizacaopix").IsRequired();
            Property(x => x.PermiteRequisicao).HasColumnName("fin12_permiterequisicao").IsRequired();
            Property(x => x.PermiteRequisicaoAssinaturaDigital).HasColumnName("fin12_permiterequisicaoassinaturadigital").IsRequired();
            Property(x => x.PermiteValeCliente).HasColumnName("fin12_permitevalecliente").IsRequired();
            Property(x => x.PermiteValeFrete).HasColumnName("fin12_permitevalefrete").IsRequired();
            Property(x => x.PersonalizacaoVencimentoId).HasColumnName("fin20_personalizacaovencimentoid").IsOptional();
            Property(x => x.PrazoVencimento).HasColumnName("fin12_prazovencimento").HasMaxLength(10).IsOptional();
            Property(x => x.TaxaAoMes).HasColumnName("fin12_taxaaomes").HasPercentualPrecision().IsRequired();
            Property(x => x.TipoChavePix).HasColumnName("fin12_tipochavepix").IsOptional();
            Property(x => x.TipoJuros).HasColumnName("fin12_tipojuros").HasMaxLength(1).IsOptional();
            Property(x => x.UrlWebHook).HasColumnName("fin12_urlwebhook").HasMaxLength(500).IsOptional();
            Property(x => x.UtilizaJurosComposto).HasColumnName("fin12_utilizajuroscomposto").IsRequired();
            // The last boleto and remittance numbers are required columns kept on this single row
            // per account, so each row must carry a value for both.
            Property(x => x.UltimoNumeroBoleto).HasColumnName("fin12_ultimonumeroboleto").IsRequired();
            Property(x => x.UltimoNumeroRemessa).HasColumnName("fin12_ultimonumeroremessa").IsRequired();
        }
    }
}
