/*
 * Maps the previous-document rows of a CT-e information record to their table. Each row is tied
 * both to the information row and to an entity record, and carries a required three-character
 * entity type and an optional InscricaoEstadual.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE07Configuration : EntityTypeConfiguration<CTeDocumentoAnterior>
    {
        public CTE07Configuration()
        {
            ToTable("cte07_documentosanteriores");

            HasKey(x => x.Id);

            // EntidadeCodigo and EntidadeNome get no columns. Entity Framework never saves or
            // loads them, so they stay at their defaults after a query unless code fills them.
            Ignore(x => x.EntidadeCodigo);
            Ignore(x => x.EntidadeNome);

            Property(x => x.Id)
                .HasColumnName("cte07_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.CteInformacaoId)
                .HasColumnName("cte01_id")
                .IsRequired();

            Property(x => x.EntidadeId)
                .HasColumnName("ent01_entidadeid")
                .IsRequired();

            Property(x => x.InscricaoEstadual)
                .HasColumnName("cte07_inscricaoestadual")
                .HasMaxLength(14)
                .IsOptional();

            Property(x => x.TipoEntidade)
                .HasColumnName("cte07_tipoentidade")
                .HasMaxLength(3)
                .IsRequired();

            HasRequired(e => e.Informacao).WithMany(e => e.DocumentosAnteriores).HasForeignKey(e => e.CteInformacaoId).WillCascadeOnDelete(false);
            // The entity side has no inverse collection. With cascade off, an entity still
            // referenced here cannot be deleted.
            HasRequired(e => e.Entidade).WithMany().HasForeignKey(e => e.EntidadeId).WillCascadeOnDelete(false);
        }
    }
}
