/*
 * Maps the GuardaDocumento entity onto sis04_guardadocumentos with a key generated by the
 * database, and keeps TipoGuardaDocumentoAccept and TipoGuardaDocumentoNome out of the schema.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS04Configuration : EntityTypeConfiguration<GuardaDocumento>
    {
        public SIS04Configuration()
        {
            ToTable("sis04_guardadocumentos");
            HasKey(e => e.Id);
            Ignore(x => x.TipoGuardaDocumentoAccept);
            Ignore(x => x.TipoGuardaDocumentoNome);

            // Identity means the database assigns Id on insert, and EF reads it back into the
            // entity after SaveChanges; an Id set beforehand is not sent.
            Property(d => d.Id)
                .HasColumnName("sis04_id")
                .IsRequired()
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            Property(d => d.Arquivo)
                .HasColumnName("sis04_arquivo")
                .IsRequired()
                .HasColumnType("varchar(max)");
            
            Property(d => d.ArquivoExtensao)
                .HasColumnName("sis04_arquivoExtensao")
                .IsOptional()
                .HasMaxLength(6);

            // This column uses the tip09_ prefix rather than sis04_. No relationship is configured
            // for it here, so EF treats it only as a required scalar column.
            Property(d => d.TipoGuardaDocumentoId)
                .HasColumnName("tip09_id")
                .IsRequired();

            Property(d => d.Compactado)
                .HasColumnName("sis04_compactado")
                .IsRequired();

            Property(d => d.DataInclusao)
                .HasColumnName("sis04_datainclusao")
                .IsRequired();
           
            // Nome, Hash and Observacao have no length or column type, so EF's defaults for their
            // property types apply.
            Property(d => d.Nome)
                .HasColumnName("sis04_nome")
                .IsOptional();     

            Property(d => d.Hash)
                .HasColumnName("sis04_hash")
                .IsOptional();
                
            Property(d => d.Observacao)
                .HasColumnName("sis04_observacao")
                .IsOptional();
        }
    }
}
