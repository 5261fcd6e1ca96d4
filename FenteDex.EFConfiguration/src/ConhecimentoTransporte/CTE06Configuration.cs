/*
 * Maps the documents attached to a CT-e information record. Besides a database-generated key and a
 * required link to the parent information row, every column is optional: access key, dates, model,
 * number, description, Suframa pin, type codes and value. This lets each document carry only the
 * fields that apply to it. An optional foreign key can also tie the row to a fiscal document
 * record, and the parent exposes these rows through its Documentos collection.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE06Configuration : EntityTypeConfiguration<CTeDocumento>
    {
        public CTE06Configuration()
        {
            ToTable("cte06_documentos");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte06_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            // The column is nullable, so a document without an access key stores null, and a key
            // longer than 44 characters fails validation.
            Property(x => x.ChaveAcesso)
                .HasColumnName("cte06_chaveacesso")
                .HasMaxLength(44)
                .IsOptional();

            Property(x => x.CteInformacaoId)
               .HasColumnName("cte01_id")
               .IsRequired();

            Property(x => x.DataEmissao)
                .HasColumnName("cte06_dataemissao")
                .IsOptional();

            Property(x => x.DataPrevista)
                .HasColumnName("cte06_dataprevista")
                .IsOptional();

            Property(x => x.Descricao)
                .HasColumnName("cte06_descricao")
                .HasMaxLength(60)
                .IsOptional();

            Property(x => x.DocumentoFiscalId)
               .HasColumnName("dfe01_id")
               .IsOptional();

            Property(x => x.Modelo)
                .HasColumnName("cte06_modelo")
                .HasMaxLength(2)
                .IsOptional();

            Property(x => x.Numero)
                .HasColumnName("cte06_numero")
                .HasMaxLength(20)
                .IsOptional();

            Property(x => x.PinSuframa)
                .HasColumnName("cte06_pinsuframa")
                .HasMaxLength(9)
                .IsOptional();

            Property(x => x.TipoDocumento)
               .HasColumnName("cte06_tipodocumento")
               .IsOptional();

            Property(x => x.TipoUnidade)
               .HasColumnName("cte06_tipounidade")
               .IsOptional();

            Property(x => x.ValorDocumento)
                .HasColumnName("cte06_valordocumento")
                .HasTotalPrecision(2)
                .IsOptional();

            HasRequired(e => e.Informacao).WithMany(e => e.Documentos).HasForeignKey(e => e.CteInformacaoId).WillCascadeOnDelete(false);
            // Because DocumentoFiscalId is optional, a null value leaves the document unlinked.
            // The fiscal document gets no back collection, and with cascade off it cannot be
            // deleted while a document row still points to it.
            HasOptional(e => e.DocumentoFiscal).WithMany().HasForeignKey(e => e.DocumentoFiscalId).WillCascadeOnDelete(false);
        }
    }
}
