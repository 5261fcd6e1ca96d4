/*
 * Maps the link between a card record, a company entity and an operator name to table
 * rel28_fin08Xoperadorascartao, keyed on all three values.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL28Configuration:EntityTypeConfiguration<REL28_FIN08XOperadorasCartao>
    {
        public REL28Configuration()
        {
            ToTable("rel28_fin08Xoperadorascartao");

            HasKey(x => new { x.CartaoId, x.EmpresaId, x.Operadora });

            Property(x => x.CartaoId).HasColumnName("fin08_Id")
                                     .IsRequired();

            Property(x => x.EmpresaId).HasColumnName("ent01_id")
                                      .IsRequired();

            Property(x => x.Operadora).HasColumnName("rel28_operadora")
                                      .HasMaxLength(60)
                                      .IsRequired();

            // Neither relationship has a collection on the principal side, and cascade is off. A
            // card or entity still referenced here cannot be deleted until these rows are removed
            // first.
            HasRequired(x => x.Cartao).WithMany()
                       .HasForeignKey(x => x.CartaoId)
                       .WillCascadeOnDelete(false);

            HasRequired(x => x.Entidade).WithMany()
                       .HasForeignKey(x => x.EmpresaId)
                       .WillCascadeOnDelete(false);
        }
    }
}
