/*
 * Maps the join entity that links a company, a profile and a user to table
 * rel11_seg01xseg02xent01. The key holds all three ids, so each combination appears at most once.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using System.Data.Entity.ModelConfiguration;
    using FenteDex.BaseModels.Relacionamentos;

    public class REL11Configuration : EntityTypeConfiguration<REL11_SEG01XSEG02XENT01>
    {

        public REL11Configuration()
        {
            ToTable("rel11_seg01xseg02xent01");

            this.HasKey(x => new
            {
                x.EmpresaId,
                x.PerfilId,
                x.UsuarioId
            });

            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.PerfilId).HasColumnName("seg01_id").IsRequired();
            Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();

            // Deleting an Empresa is refused while rows still reference it. Deleting a Perfil or a
            // Usuario removes its rows instead.
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            HasRequired(x => x.Perfil).WithMany(i => i.Usuarios).HasForeignKey(x => x.PerfilId).WillCascadeOnDelete(true);
            HasRequired(x => x.Usuario).WithMany(o => o.Perfis).HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(true);
        }
    }
}
