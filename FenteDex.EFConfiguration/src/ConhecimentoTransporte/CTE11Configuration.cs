/*
 * Maps CTeLacre to cte11_lacres, where each row is a child with a generated key belonging to one
 * transport unit through column cte10_id.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.ConhecimentoTransporte;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE11Configuration : EntityTypeConfiguration<CTeLacre>
    {
        public CTE11Configuration()
        {
            ToTable("cte11_lacres");

            HasKey(x => new { x.Id });

            Property(x => x.Id).HasColumnName("cte11_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.UnidadeTransporteId).HasColumnName("cte10_id").IsRequired();
            Property(x => x.Numero).HasColumnName("cte11_numero").HasMaxLength(20).IsRequired();

            // Without cascade, a unit's Lacres rows must be deleted before the unit itself, or the
            // foreign key rejects the delete.
            HasRequired(x => x.UnidadeTransporte).WithMany(x => x.Lacres).HasForeignKey(x => x.UnidadeTransporteId).WillCascadeOnDelete(false);
        }
    }
}
