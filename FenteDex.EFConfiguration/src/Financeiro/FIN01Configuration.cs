/*
 * Maps the PlanoDeConta entity onto table fin01_planodecontas using the Entity Framework 6 fluent
 * API, giving each property its column name, length limit and non-null rule.
 */
using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN01Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<PlanoDeConta>
    {
        public FIN01Configuration()
        {
            ToTable("fin01_planodecontas");

            HasKey(x => x.Id);

            // The key is a string of at most 12 characters, so longer identifiers fail validation
            // before reaching the database.
            Property(x => x.Id).HasColumnName("fin01_id").HasMaxLength(12).IsRequired();

            Property(x => x.Desativado).HasColumnName("fin01_desativado").IsRequired();

            Property(x => x.Descricao).HasColumnName("fin01_descricao").HasMaxLength(45).IsRequired();

            Property(x => x.SemPartida).HasColumnName("fin01_sempartida").IsRequired();

            Property(x => x.Sistema).HasColumnName("fin01_sistema").IsRequired();

            Property(x => x.Supervisor).HasColumnName("fin01_supervisor").IsRequired();

        }
    }
}
