/*
 * Maps ParametroEmpresa, a per-company settings row, to sis08_parametrosempresas. The row shares
 * its primary key with its Empresa, so each company has at most one row, and deleting the company
 * deletes it. Optional links to ContaCorrente and OperadorTesouraria are foreign keys without
 * cascading, three properties get no column, and the remaining listed properties get a column name
 * with length, type and nullability.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS08Configuration : EntityTypeConfiguration<ParametroEmpresa>
    {
        public SIS08Configuration()
        {
            ToTable("sis08_parametrosempresas");

            // EmpresaId alone is the key, and through the one-to-one mapping below it is also the
            // foreign key to Empresa; its column carries the ent01_ prefix instead of sis08_.
            HasKey(x => new { x.EmpresaId });

            // Ignored members get no column, so values set on Financeiro, IsHolding and
            // ProgramasFidelidade are neither saved nor read back by this mapping.
            Ignore(x => x.Financeiro);
            Ignore(x => x.IsHolding);
            Ignore(x => x.ProgramasFidelidade);

            // DatabaseGeneratedOption.None turns off identity generation, so the caller must set
            // EmpresaId to its company's id before inserting.
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.AbaterValorDocFinAvulsoDHCaixa).HasColumnName("sis08_abatervalordocfinavulsodhcaixa").IsRequired();
            Property(x => x.AberFechAutoCaixaTesouraria).HasColumnName("sis08_aberfechautocaixatesouraria").IsRequired();
            // varchar(max) gives unbounded non-Unicode text instead of the nvarchar used for other
            // strings, so characters outside the database code page may not round-trip.
            Property(x => x.ChaveAtivacao).HasColumnName("sis08_chaveativacao").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.ChaveAtivacaoSalt).HasColumnName("sis08_chaveativacaosalt").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.ContaRestritoAOrigem).HasColumnName("sis08_contarestritoorigem").IsRequired();
            // The foreign key column uses the fin07_id name; null means no ContaCorrente is
            // linked.
            Property(x => x.ContaTransferenciaId).HasColumnName("fin07_id").IsOptional();
            // Deleting the referenced current account does not cascade to this company's
            // parameter row.
            HasOptional(x => x.ContaCorrente)
                .WithMany()
                .HasForeignKey(x => x.ContaTransferenciaId)
                .WillCascadeOnDelete(false);
            // EmailSsl and EmailUtilizaCredenciais below are required, while every other email
            // column may be null.
            Property(x => x.EmailClientId).HasColumnName("sis08_emailclientid").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.EmailClientSecret).HasColumnName("sis08_emailclientsecret").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.EmailEndereco).HasColumnName("sis08_emailendereco").HasMaxLength(200).IsOptional();
            Property(x => x.EmailJsonKey).HasColumnName("sis08_emailjsonkey").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.EmailJsonKeyNome).HasColumnName("sis08_emailjsonkeyNome").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.EmailSenha).HasColumnName("sis08_emailsenha").HasMaxLength(200).IsOptional();
            Property(x => x.EmailSmtp).HasColumnName("sis08_emailsmtp").HasMaxLength(200).IsOptional();
            Property(x => x.EmailSmtpPorta).HasColumnName("sis08_emailsmtpPorta").IsOptional();
            Property(x => x.EmailSsl).HasColumnName("sis08_emailssl").IsRequired();
            Property(x => x.EmailUtilizaCredenciais).HasColumnName("sis08_emailutilizacredenciais").IsRequired();
            Property(x => x.EntregaProdutoId).HasColumnName("sis08_entregaprodutoid").IsOptional();
            Property(x => x.EntregaTaxa).HasColumnName("sis08_entregataxa").IsOptional();
            Property(x => x.ExibirSaldoCaixaTesouraria).HasColumnName("sis08_exibirsaldocaixatesouraria").IsRequired();
            Property(x => x.FechamentoCaixaCego).HasColumnName("sis08_fechamentocaixacego").IsRequired();
            Property(x => x.ForcaEmissaoDFe).HasColumnName("sis08_forcaemissaodfe").IsRequired();
            Property(x => x.IgnorarListaNegra).HasColumnName("sis08_ignorarlistanegra").IsRequired();
            Property(x => x.LMCQtdeMaximaDeDiasPermitidosParaExclusao).HasColumnName("sis08_lmcqtdemaximadediaspermitidosparaexclusao").IsOptional();
            Property(x => x.ManifestacaoAutomatica).HasColumnName("sis08_manifestacaoautomatica").IsRequired();
            Property(x => x.NaoAgruparValoresQuitacaoCartao).HasColumnName("sis08_naoagruparvaloresquitacaocartao").IsRequired();
            Property(x => x.NaoValidarCPFCNPJ).HasColumnName("sis08_naovalidarcpfcnpj").IsRequired();
            // Nullable foreign key for OperadorTesouraria; WithMany() declares no collection on
            // the other side, and cascade is off as it is for ContaCorrente.
            Property(x => x.OperadorCaixaTesourariaId).HasColumnName("ent01_operadorcaixatesourariaid").IsOptional();
            HasOptional(x => x.OperadorTesouraria)
                .WithMany()
                .HasForeignKey(x => x.OperadorCaixaTesourariaId)
                .WillCascadeOnDelete(false);
            // Empresa is the principal and this row the dependent of a required one-to-one link,
            // so a ParametroEmpresa cannot be saved without its Empresa, and the cascade removes
            // it when that Empresa is deleted.
            HasRequired(x => x.Empresa)
                .WithRequiredDependent(x => x.ParametrosEmpresa)
                .WillCascadeOnDelete(true);
            // Stored as at most one character and never null.
            Property(x => x.ParametroDfeDevolucaoQuantidade).HasColumnName("sis08_parametrodfedevolucaoquantidade").HasMaxLength(1).IsRequired();
            Property(x => x.QuantidadeVendasExibidasPdv).HasColumnName("sis08_quantidadevendasexibidaspdv").IsRequired();
            Property(x => x.ServicoProdutoId).HasColumnName("sis08_servicoprodutoid").IsOptional();
            Property(x => x.ServicoTaxa).HasColumnName("sis08_servicotaxa").IsRequired();
            Property(x => x.TipoServidorEmail).HasColumnName("sis08_tiposervidoremail").IsRequired();
            // Also one character, but nullable, unlike ParametroDfeDevolucaoQuantidade.
            Property(x => x.TipoDataTransferenciaDHConta).HasColumnName("sis08_tipodatatransferenciadhconta").HasMaxLength(1).IsOptional();
            Property(x => x.TransferirValoresDHConta).HasColumnName("sis08_transferirvaloresdhconta").IsRequired();
            Property(x => x.UtilizaCaixaTesouraria).HasColumnName("sis08_utilizacaixatesouraria").IsRequired();
            Property(x => x.UtilizaEmailHolding).HasColumnName("sis08_utilizaemailholding").IsRequired();
            Property(x => x.ValidarSangrias).HasColumnName("sis08_validarsangrias").IsRequired();
            Property(x => x.VincularClienteSomenteEmpresaAtiva).HasColumnName("sis08_vincularclientesomenteempresaativa").IsRequired();
        }
    }
}
