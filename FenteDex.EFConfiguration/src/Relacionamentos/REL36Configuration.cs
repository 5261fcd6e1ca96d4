/*
 * Maps REL36_ENT01XExcecoesRelacionamentos to its table, storing an Ativo flag for each pair of
 * entity and company.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    public class REL36Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL36_ENT01XExcecoesRelacionamentos>
    {
        public REL36Configuration()
        {
            ToTable("rel36_ent01xexcecoesrelacionamentos");
            HasKey(x => new { x.EntidadeId, x.EmpresaId });
            // RelacionamentoIdentificacao is excluded from the model and never reaches the table.
            this.Ignore(x => x.RelacionamentoIdentificacao);
            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.Ativo).HasColumnName("rel36_ativo").IsRequired();
            // Each end fills its own collection on the parent. Cascading is off for both, so
            // deleting either parent does not remove rows here.
            HasRequired(x => x.Entidade).WithMany(x => x.ExcecoesRelacionada).HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            HasRequired(x => x.Empresa).WithMany(x => x.ExcecoesRelacionamentos).HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
        }
    }
}
