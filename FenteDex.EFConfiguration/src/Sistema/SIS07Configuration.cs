/*
 * Maps VersaoTabela to sis07_versoestabelas, with one row per Tabela value stored in column
 * sis07_id, holding a version text and an update date.
 */
using FenteDex.BaseModels.Sistema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS07Configuration : EntityTypeConfiguration<VersaoTabela>
    {
        public SIS07Configuration()
        {
            ToTable("sis07_versoestabelas");

            HasKey(x => new { x.Tabela });
            
            Property(x => x.Tabela).HasColumnName("sis07_id").HasMaxLength(25).IsRequired();
            // The annotation records GETDATE() under DefaultValue as column metadata; the property
            // itself stays required.
            Property(x => x.DataAtualizacao).HasColumnName("sis07_dataatualizacao").HasColumnAnnotation("DefaultValue", "GETDATE()").IsRequired();
            Property(x => x.Versao).HasColumnName("sis07_versao").HasMaxLength(10).IsRequired();
        }
    }
}
