/*
 * Maps the REL27_AUX08Sped entity to table rel27_aux08sped for Entity Framework, with a
 * four-column composite key and a required link to its Cst record.
 */
using System.Data.Entity.ModelConfiguration;


namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    public class REL27Configuration: EntityTypeConfiguration<REL27_AUX08Sped>
    {
        public REL27Configuration()
        {
            ToTable("rel27_aux08sped");

            HasKey(x => new { x.CSTId, x.TributoId, x.CSTEntradaId, x.CFOPId });

            Property(x => x.TributoId).HasColumnName("aux07_id")
                                      .HasMaxLength(10)
                                      .IsRequired();

            Property(x => x.CSTId).HasColumnName("aux08_id")
                                  .HasMaxLength(3)
                                  .IsRequired();

            Property(x => x.CSTEntradaId).HasColumnName("aux08_entradaId")
                                         .HasMaxLength(3)
                                         .IsRequired(); 

            Property(x => x.CFOPId).HasColumnName("aux03_id")
                                   .HasMaxLength(4);

            // TributoId and CSTId form a composite foreign key, listed in the order of the Cst
            // entity's key. With cascade off, the database refuses to delete a Cst that rows here
            // still reference.
            HasRequired(x => x.Cst).WithMany()
                .HasForeignKey(x => new { x.TributoId, x.CSTId })
                .WillCascadeOnDelete(false);
        }
    }
}
