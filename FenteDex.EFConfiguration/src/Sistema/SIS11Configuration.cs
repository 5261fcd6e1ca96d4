/*
 * Maps VersaoLayoutEFD to the sis11_versaolayoutefd table with a database-generated Id and three
 * required columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS11Configuration : EntityTypeConfiguration<VersaoLayoutEFD>
    {
        public SIS11Configuration()
        {
            ToTable("sis11_versaolayoutefd");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("sis11_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.DataValidade).HasColumnName("sis11_datavalidade").IsRequired();
            // Tipo holds at most one character and Versao at most three, and longer values fail
            // the length limit when saved.
            Property(x => x.Tipo).HasColumnName("sis11_tipo").HasMaxLength(1).IsRequired();
            Property(x => x.Versao).HasColumnName("sis11_versao").HasMaxLength(3).IsRequired();
        }
    }
}
