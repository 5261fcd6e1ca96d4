/*
 * Maps an entity's fiscal settings onto ent03_parametrosfiscais as a one-to-one extension of that
 * entity, sharing its key. The constructor sets column names, lengths and required flags, then
 * links the row to its entity and, optionally, to a Simples Nacional rate row. Percentage columns
 * take their precision from the HasPercentualPrecision extension. These rules take effect when an
 * instance is added to a model builder's configurations.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.EFLibrary.Extensions;


namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT03Configuration : EntityTypeConfiguration<EntidadeParametroFiscal>
    {
        public ENT03Configuration()
        {
            ToTable("ent03_parametrosfiscais");
            HasKey(x => x.Id);
            // DfePendentes has no column, so its value never comes from or reaches the table.
            Ignore(x => x.DfePendentes);

            // Id is stored as ent01_id and is never generated. It must equal the owning entity's
            // Id, which is what lets the relation below be one-to-one.
            Property(x => x.Id).HasColumnName("ent01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.AliquotaCofins).HasPercentualPrecision().HasColumnName("ent03_aliquotacofins").IsOptional();
            Property(x => x.AliquotaIRRF_DerivComb).HasPercentualPrecision().HasColumnName("ent03_aliquotairrfderivadocomb").IsOptional();
            Property(x => x.AliquotaIRRF_Outros).HasPercentualPrecision().HasColumnName("ent03_aliquotairrfoutros").IsOptional();
            Property(x => x.AliquotaPis).HasPercentualPrecision().HasColumnName("ent03_aliquotapis").IsOptional();
            Property(x => x.AmbienteHomologacaoDFe).HasColumnName("ent03_ambientehomologacaodfe").IsRequired();
            Property(x => x.AliquotaSimplesNacionalID).HasColumnName("aux12_id").IsOptional();
            // varchar(max) removes the length limit for the certificate and the print logo, both
            // of which are kept in text columns rather than binary ones.
            Property(x => x.Certificado).HasColumnName("ent03_certificado").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.CertificadoSenha).HasColumnName("ent03_certificadosenha").HasMaxLength(35).IsOptional();
            Property(x => x.CertificadoValidade).HasColumnName("ent03_certificadovalidade").IsOptional();
            // Homologation and production each keep their own code ID (up to 6 characters) and
            // number (up to 36 characters).
            Property(x => x.CSCIdHomologacao).HasColumnName("ent03_cscidhomologacao").HasMaxLength(6).IsOptional();
            Property(x => x.CSCIdProducao).HasColumnName("ent03_cscidproducao").HasMaxLength(6).IsOptional();
            Property(x => x.CSCNumeroHomologacao).HasColumnName("ent03_cscnumerohomologacao").HasMaxLength(36).IsOptional();
            Property(x => x.CSCNumeroProducao).HasColumnName("ent03_cscnumeroproducao").HasMaxLength(36).IsOptional();
            Property(x => x.LogoImpressao).HasColumnName("ent03_logoimpressao").HasColumnType("varchar(max)").IsOptional();
            // The series for each document model is capped at three characters.
            Property(x => x.SerieCTe).HasColumnName("ent03_seriecte").HasMaxLength(3).IsOptional();
            Property(x => x.SerieMDFe).HasColumnName("ent03_seriemdfe").HasMaxLength(3).IsOptional();
            Property(x => x.SerieNFe).HasColumnName("ent03_serienfe").HasMaxLength(3).IsOptional();
            Property(x => x.SerieNFCe).HasColumnName("ent03_serienfce").HasMaxLength(3).IsOptional();
            Property(x => x.DFeServicoAssincrono).HasColumnName("ent03_dfeservicoassincrono").IsRequired();
            Property(x => x.CNAE).HasColumnName("ent03_cnae").IsOptional();
            // This column, CreditoComum, CRT and TributacaoPisCofins hold at most one character. A
            // longer value fails EF validation when SaveChanges runs.
            Property(x => x.ContribuicaoApurada).HasColumnName("ent03_contribuicaoapurada").HasMaxLength(1).IsOptional();
            Property(x => x.ContribuinteICMS).HasColumnName("ent03_contribuinteicms").IsRequired();
            Property(x => x.CreditoComum).HasColumnName("ent03_creditocomum").HasMaxLength(1).IsOptional();
            Property(x => x.CRT).HasColumnName("ent03_crt").HasMaxLength(1).IsOptional();
            Property(x => x.EnvioUnificadoXML).HasColumnName("ent03_enviounificadoxml").IsRequired();
            Property(x => x.ISS).HasColumnName("ent03_iss").IsRequired();
            Property(x => x.PermitirAlterarModeloDFeNaVenda).HasColumnName("ent03_permitiralterarmodelodfenavenda").IsRequired();
            Property(x => x.PermitirNotaFiscalEntrada).HasColumnName("ent03_permitirnotafiscalentrada").IsRequired();
            Property(x => x.ModeloDFePadrao).HasColumnName("ent03_modelodfepadrao").HasMaxLength(2).IsOptional();
            Property(x => x.TributacaoPisCofins).HasColumnName("ent03_tributacaopiscofins").HasMaxLength(1).IsOptional();

            // WithRequiredDependent makes this row the dependent side. It cannot exist without its
            // entity, and deleting the entity deletes it by cascade.
            HasRequired(e => e.Entidade).WithRequiredDependent(e => e.ParametroFiscal).WillCascadeOnDelete();
            // No cascade is set, so EF's convention for an optional relation applies. Deleting a
            // rate does not cascade to the parameter rows that point at it, and the nullable
            // AliquotaSimplesNacionalID column carries the link.
            HasOptional(x => x.AliquotaSimplesNacional)
                .WithMany(x => x.EntidadeParametroFiscal)
                .HasForeignKey(x => x.AliquotaSimplesNacionalID);
        }
    }
}
