/*
 * Maps PlanoDeContaSistema to sis15_planosdecontas with a three-part key and two required links:
 * one to PlanoDeConta through fin01_id, and one to TipoPlanoDeConta through tip14_id, whose
 * PlanoDeContasSistema collection holds these rows.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS15Configuration : EntityTypeConfiguration<PlanoDeContaSistema>
    {
        public SIS15Configuration()
        {
            ToTable("sis15_planosdecontas");

            // The key columns follow the anonymous type's order: TipoId, PlanoDeContaId, then
            // RegistroId.
            HasKey(x => new { x.TipoId, x.PlanoDeContaId, x.RegistroId });

            // This key part is also the foreign key to PlanoDeConta configured below.
            Property(x => x.PlanoDeContaId)
                .HasColumnName("fin01_id")
                .HasMaxLength(12)
                .IsRequired();

            Property(x => x.TipoId)
                .HasColumnName("tip14_id")
                .IsRequired();

            Property(x => x.RegistroId)
                .HasColumnName("sis15_registroid")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.Sistema)
                .HasColumnName("sis15_sistema")
                .IsRequired();

            //RELACIONAMENTOS
            HasRequired(x => x.PlanoDeConta)
                .WithMany()
                .HasForeignKey(x => x.PlanoDeContaId)
                .WillCascadeOnDelete(false);

            // Neither link cascades, so the database refuses to delete a referenced plan or type
            // while rows here still point to it.
            HasRequired(x => x.TipoPlanoDeConta)
                .WithMany(x => x.PlanoDeContasSistema)
                .HasForeignKey(x => x.TipoId)
                .WillCascadeOnDelete(false);
        }
    }
}
