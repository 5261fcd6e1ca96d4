/*
 * Maps REL10_SEG01XRecursos onto table rel10_seg01xrecursos. Its key is PerfilId alone, so there
 * is at most one row per profile.
 */
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL10Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL10_SEG01XRecursos>
    {
        public REL10Configuration()
        {
            this.ToTable(@"rel10_seg01xrecursos");
            this.HasKey(x => new
            {
                x.PerfilId,
            });
            
            this.Property(x => x.PerfilId)
                .HasColumnName("seg01_id")
                .IsRequired();
            
            // varchar(max) stores non-Unicode text of any length, and IsRequired makes the column
            // non-null.
            this.Property(x => x.Recursos)
                .HasColumnName("rel10_recursos")
                .HasColumnType("varchar(max)")
                .IsRequired();
            
        }
    }
}
