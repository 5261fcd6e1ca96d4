/*
 * Maps CTeDocumentoAnteriorEletronico to cte13_documentosanterioreseletronico, alongside the paper
 * table. Rows hang off the same cte07_id parent through DocumentosAnterioresEletronico and may
 * also point at a DocumentoFiscal.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.ConhecimentoTransporte;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE13Configuration : EntityTypeConfiguration<CTeDocumentoAnteriorEletronico>
    {
        public CTE13Configuration()
        {
            ToTable("cte13_documentosanterioreseletronico");

            HasKey(x => new { x.Id });

            Property(x => x.Id).HasColumnName("cte13_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // The column length is fixed at 44, so longer ChaveAcesso values are rejected on save.
            Property(x => x.ChaveAcesso).HasColumnName("cte13_chaveacesso").HasMaxLength(44).IsRequired();
            Property(x => x.DocumentoAnteriorId).HasColumnName("cte07_id").IsRequired();
            Property(x => x.DocumentoFiscalId).HasColumnName("dfe01_id").IsOptional();

            HasRequired(x => x.DocumentoAnterior).WithMany(x => x.DocumentosAnterioresEletronico).HasForeignKey(x => x.DocumentoAnteriorId).WillCascadeOnDelete(false);
            // WithMany() leaves DocumentoFiscal without an inverse collection, and dfe01_id may be
            // null.
            HasOptional(x => x.DocumentoFiscal).WithMany().HasForeignKey(x => x.DocumentoFiscalId).WillCascadeOnDelete(false);
        }
    }
}
