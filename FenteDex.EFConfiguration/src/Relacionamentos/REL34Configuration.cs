/*
 * Maps REL34_SIS10XENT01, which pairs a company with a card-import parameter and stores its
 * establishment code, to rel34_sis10xent01.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    public class REL34Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL34_SIS10XENT01>
    {
        public REL34Configuration()
        {
            ToTable("rel34_sis10xent01");
            // Each company can have at most one row for each parameter.
            HasKey(x => new { x.EmpresaId, x.ParametroImportacaoCartaoId });
            Property(x => x.EmpresaId).HasColumnName("ent01_id").IsRequired();
            Property(x => x.ParametroImportacaoCartaoId).HasColumnName("sis10_id").IsRequired();
            Property(x => x.CodigoEstabelecimento).HasColumnName("rel34_codigoestabelecimento").HasMaxLength(20).IsRequired();
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            // Deleting a parameter cascades to its rows here, while deleting a company that is
            // still referenced is refused.
            HasRequired(x => x.ParametroImportacaoCartao).WithMany(x => x.ParametrosEmpresa).HasForeignKey(x => x.ParametroImportacaoCartaoId).WillCascadeOnDelete();
        }
    }
}
