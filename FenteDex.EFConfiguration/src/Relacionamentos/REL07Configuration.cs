/*
 * Maps REL07_SIS12xENT01xSEG02 onto table rel07_sis12xent01xseg02 for Entity Framework 6. Each row
 * holds a Coluna and Linha value for one dashboard component, company and user. The constructor
 * sets the table, a key made of the three ids, the column names, and three required links that do
 * not cascade on delete.
 */
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL07Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL07_SIS12xENT01xSEG02>
    {
        public REL07Configuration()
        {
            this.ToTable(@"rel07_sis12xent01xseg02");
            // The three ids together form the key, so a given component, company and user can have
            // only one row, and these ids cannot be changed on a tracked entity.
            this.HasKey(x => new
            {
                x.DashboardComponenteId,
                x.EmpresaId,
                x.UsuarioId,
            });
            
            // The id is limited to 7 characters, which must match the length of the component's
            // own key column.
            this.Property(x => x.DashboardComponenteId)
                .HasColumnName("sis12_id")
                .HasMaxLength(7)
                .IsRequired();
            
            this.Property(x => x.EmpresaId)
                .HasColumnName("ent01_id")
                .IsRequired();
            
            this.Property(x => x.UsuarioId)
                .HasColumnName("seg02_id")
                .IsRequired();
            
            this.Property(x => x.Coluna)
                .HasColumnName("rel07_coluna")
                .IsRequired();
            
            this.Property(x => x.Linha)
                .HasColumnName("rel07_linha")
                .IsRequired();
            

            // Only the component side exposes these rows, through DashboardParametros. With
            // cascade off on all three links, a component, company or user that is still
            // referenced here cannot be deleted until these rows are removed.
            this.HasRequired(x => x.DashboardComponente)
                .WithMany(x => x.DashboardParametros)
                .HasForeignKey(x => x.DashboardComponenteId)
                .WillCascadeOnDelete(false);
            
            this.HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);
            
            this.HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false);
            
        }
    }
}
