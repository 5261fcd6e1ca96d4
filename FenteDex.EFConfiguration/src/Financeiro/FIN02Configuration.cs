/*
 * Maps CentroDeCusto onto table fin02_centrosdecustos using the Entity Framework 6 fluent API,
 * including a self-reference where ContaId points to a parent center and SubContas lists its
 * children.
 */
using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN02Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<CentroDeCusto>
    {
        public FIN02Configuration()
        {
            ToTable("fin02_centrosdecustos");

            HasKey(x => x.Id);

            Property(x => x.Id).HasColumnName("fin02_id").HasMaxLength(10).IsRequired();

            // It is optional because top-level centers have no parent, and its length of 10
            // matches the Id it refers to.
            Property(x => x.ContaId).HasColumnName("fin02_contaid").HasMaxLength(10).IsOptional();

            Property(x => x.Desativado).HasColumnName("fin02_desativado").IsRequired();

            Property(x => x.Descricao).HasColumnName("fin02_descricao").HasMaxLength(45).IsRequired();

            Property(x => x.Sistema).HasColumnName("fin02_sistema").IsRequired();

            // With cascade off, deleting a parent does not remove its sub-centers in the database.
            HasMany(p => p.SubContas).WithOptional(p => p.Conta).HasForeignKey(p => p.ContaId).WillCascadeOnDelete(false);

        }
    }
}
