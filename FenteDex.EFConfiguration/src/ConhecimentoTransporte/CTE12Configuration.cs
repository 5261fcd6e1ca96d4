/*
 * Maps CTeDocumentoAnteriorPapel to cte12_documentosanteriorespapel with a database-generated key.
 * Every row belongs to one DocumentoAnterior through cte07_id and appears in that parent's
 * DocumentosAnterioresPapel collection.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.ConhecimentoTransporte;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE12Configuration : EntityTypeConfiguration<CTeDocumentoAnteriorPapel>
    {
        public CTE12Configuration()
        {
            ToTable("cte12_documentosanteriorespapel");

            HasKey(x => new { x.Id });

            Property(x => x.Id).HasColumnName("cte12_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.DataEmissao).HasColumnName("cte12_dataemissao").IsRequired();
            Property(x => x.DocumentoAnteriorId).HasColumnName("cte07_id").IsRequired();
            Property(x => x.Numero).HasColumnName("cte12_numero").HasMaxLength(30).IsRequired();            
            Property(x => x.Serie).HasColumnName("cte12_serie").HasMaxLength(3).IsRequired();
            // SubSerie is the only optional column. Serie and SubSerie both hold at most three
            // characters, and Numero holds at most thirty.
            Property(x => x.SubSerie).HasColumnName("cte12_subserie").HasMaxLength(3).IsOptional();
            Property(x => x.TipoDocumento).HasColumnName("cte12_tipodocumento").HasMaxLength(2).IsRequired();

            // Cascade is off, so these rows must be removed before their DocumentoAnterior is
            // deleted.
            HasRequired(x => x.DocumentoAnterior).WithMany(x => x.DocumentosAnterioresPapel).HasForeignKey(x => x.DocumentoAnteriorId).WillCascadeOnDelete(false);
        }
    }
}
