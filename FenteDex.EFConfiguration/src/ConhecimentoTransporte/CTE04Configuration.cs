/*
 * Maps a cargo's route entries to their table. Each row has a database-generated key, a short
 * required description and three required foreign keys: one to its parent cargo and one each to a
 * city and a state record.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE04Configuration : EntityTypeConfiguration<CTeRota>
    {
        public CTE04Configuration()
        {
            ToTable("cte04_rotas");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte04_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.CargaId)
                .HasColumnName("cte02_id")
                .IsRequired();

            Property(x => x.CidadeId)
                .HasColumnName("aux02_id")
                .IsRequired();

            Property(x => x.Descricao)
                .HasColumnName("cte04_descricao")
                .HasMaxLength(15)
                .IsRequired();

            Property(x => x.UfId)
                .HasColumnName("aux01_id")
                .IsRequired();

            HasRequired(e => e.Carga).WithMany(e => e.Rotas).HasForeignKey(e => e.CargaId).WillCascadeOnDelete(false);
            // WithMany() with no argument gives Cidade and UF no collection back to routes. With
            // cascade off, a city or state that a route still references cannot be deleted.
            HasRequired(e => e.Cidade).WithMany().HasForeignKey(e => e.CidadeId).WillCascadeOnDelete(false);
            HasRequired(e => e.UF).WithMany().HasForeignKey(e => e.UfId).WillCascadeOnDelete(false);
        }
    }
}
