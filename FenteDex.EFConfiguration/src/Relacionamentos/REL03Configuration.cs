/*
 * Maps the REL03_AUX06XNCM link entity to the rel03_aux06xncm table, keyed by the CEST and NCM ids
 * together. No navigation relationships are configured here.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL03Configuration : EntityTypeConfiguration<REL03_AUX06XNCM>
    {
        public REL03Configuration()
        {
            ToTable("rel03_aux06xncm");
            HasKey(x => new { x.CESTId, x.NCMId });
            Property(x => x.CESTId).HasColumnName("aux05_id").HasMaxLength(7).IsRequired();
            Property(x => x.NCMId).HasColumnName("ncm_id").HasMaxLength(8).IsRequired();
        }
    }
}
