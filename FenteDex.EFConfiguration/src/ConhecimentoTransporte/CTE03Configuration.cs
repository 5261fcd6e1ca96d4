/*
 * Maps the cargo quantity entity to its table for Entity Framework 6. Each row has a
 * database-generated key, required measure code, type, quantity and value columns, and a required
 * link to exactly one cargo, which lists it in its QuantidadesCargas collection.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE03Configuration : EntityTypeConfiguration<CTeQuantidadeCarga>
    {
        public CTE03Configuration()
        {
            ToTable("cte03_quantidadecargas");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte03_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            // CargaId holds the cargo's key, and that key is shared with the owning CT-e
            // information row.
            Property(x => x.CargaId)
                .HasColumnName("cte02_id")
                .IsRequired();

            Property(x => x.CodigoMedida)
                .HasColumnName("cte03_codigomedida")
                .HasMaxLength(2)
                .IsRequired();

            Property(x => x.TipoMedida)
                .HasColumnName("cte03_tipomedida")
                .HasMaxLength(20)
                .IsRequired();

            Property(x => x.Quantidade)
                .HasColumnName("cte03_quantidade")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.ValorCarga)
               .HasColumnName("cte03_valorcarga")
               .HasTotalPrecision(2)
               .IsRequired();

            // Cascade is off, so the database rejects deleting a cargo that still has quantity
            // rows unless those rows are removed first.
            HasRequired(e => e.Carga).WithMany(e => e.QuantidadesCargas).HasForeignKey(e => e.CargaId).WillCascadeOnDelete(false);
        }
    }
}
