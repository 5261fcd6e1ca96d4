/*
 * Maps DFViewInfo to its table as a one-to-one extension of an Informacao record, holding
 * descriptive fields stored alongside that record.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE16Configuration : EntityTypeConfiguration<DFViewInfo>
    {
        public DFE16Configuration()
        {
            ToTable("dfe16_viewinfo");
            // The key also serves as the foreign key to Informacao, so each Informacao has at most
            // one row here.
            HasKey(x => x.InformacaoId);

            // Not database-generated: the value must be copied from the Informacao this row
            // extends before saving.
            Property(x => x.InformacaoId).HasColumnName("dfe01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.AbsManual).HasColumnName("dfe16_absmanual").IsRequired();
            Property(x => x.CodigoVenda).HasColumnName("dfe16_codigovenda").HasMaxLength(25).IsOptional();
            Property(x => x.EntidadeCodigo).HasColumnName("dfe16_entidadecodigo").HasMaxLength(25).IsOptional();
            Property(x => x.EntidadeNome).HasColumnName("dfe16_entidadenome").HasMaxLength(120).IsOptional();
            Property(x => x.Origem).HasColumnName("dfe16_origem").HasMaxLength(15).IsOptional();
            Property(x => x.PossuiCCe).HasColumnName("dfe16_possuicce").IsRequired();
            Property(x => x.Referida).HasColumnName("dfe16_referida").IsRequired();
            Property(x => x.Referenciante).HasColumnName("dfe16_referenciante").IsRequired();
            Property(x => x.Situacao).HasColumnName("dfe16_situacao").HasMaxLength(15).IsRequired();
            Property(x => x.TipoVenda).HasColumnName("dfe16_tipovenda").HasMaxLength(5).IsOptional();

            // Informacao is the principal and has no navigation back. This row cannot exist
            // without it, and deleting the Informacao also deletes this row.
            HasRequired(x => x.Informacao).WithOptional().WillCascadeOnDelete(true);
        }
    }
}
