/*
 * Maps one row per company and user pair to table rel12_seg02xent01xrecursos. Besides the two ids,
 * each row holds three optional, unbounded text columns.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using System.Data.Entity.ModelConfiguration;
    using FenteDex.BaseModels.Relacionamentos;

    public class REL12Configuration : EntityTypeConfiguration<REL12_ENT01XSEG02XRecursos>
    {
        public REL12Configuration()
        {
            ToTable("rel12_seg02xent01xrecursos");

            // Only EmpresaId and UsuarioId form the key, so a user has at most one row per
            // company, and all three resource lists for that pair share it.
            HasKey(x => new
            {
                x.EmpresaId,
                x.UsuarioId
            });

            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();
            Property(x => x.Recursos).HasColumnName("rel12_recursos").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.RecursosFavoritos).HasColumnName("rel12_recursosfavoritos").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.RecursosNegados).HasColumnName("rel12_recursosnegados").HasColumnType("varchar(max)").IsOptional();

            // Deleting the user cascades to these rows, while deleting the company is refused as
            // long as any row points at it.
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            HasRequired(x => x.Usuario).WithMany(o => o.Recursos).HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(true);
        }
    }
}
