/*
 * Maps CTeUnidadeTransporte to cte10_unidadestransporte with a database-generated key, a required
 * link to its Documento, and an optional self-reference that nests units inside one another.
 * UnidadeRecursiva is not mapped to any column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.ConhecimentoTransporte;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE10Configuration : EntityTypeConfiguration<CTeUnidadeTransporte>
    {
        public CTE10Configuration()
        {
            ToTable("cte10_unidadestransporte");

            HasKey(x => new { x.Id });
            Ignore(x => x.UnidadeRecursiva);

            Property(x => x.Id).HasColumnName("cte10_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.DocumentoId).HasColumnName("cte06_id").IsRequired();
            Property(x => x.Identificacao).HasColumnName("cte10_identificacao").HasMaxLength(20).IsRequired();
            Property(x => x.QuantidadeRateada).HasColumnName("cte10_quantidaderateada").HasQuantityPrecision().IsRequired();
            Property(x => x.TipoUnidade).HasColumnName("cte10_tipounidade").HasMaxLength(1).IsRequired();
            Property(x => x.Unidade).HasColumnName("cte10_unidade").HasMaxLength(2).IsRequired();
            Property(x => x.UnidadeCargaId).HasColumnName("cte10_unidadeCargaId").IsOptional();

            // Cascade is off, so a Documento cannot be deleted while it still has unit rows; those
            // rows must be removed first.
            HasRequired(x => x.Documento).WithMany(x => x.UnidadesTransporte).HasForeignKey(x => x.DocumentoId).WillCascadeOnDelete(false);
            // This is a self-reference: UnidadeCargaId points at another row of this table, with
            // UnidadesTransporte as the parent reference and UnidadesCarga as its children. A null
            // value means the unit has no parent.
            HasOptional(x => x.UnidadesTransporte).WithMany(x => x.UnidadesCarga).HasForeignKey(x => x.UnidadeCargaId).WillCascadeOnDelete(false);
        }
    }
}
