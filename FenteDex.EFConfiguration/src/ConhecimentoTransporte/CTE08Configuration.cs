/*
 * Maps the service line items of a CT-e information record to their table. Each row has a
 * database-generated key, a required description of up to 30 characters, a required value using
 * the shared total-precision helper, and a required link to the information row, which lists these
 * rows in its Itens collection.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE08Configuration : EntityTypeConfiguration<CTeServico>
    {
        public CTE08Configuration()
        {
            ToTable("cte08_servicos");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte08_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.CteInformacaoId)
               .HasColumnName("cte01_id")
               .IsRequired();

            Property(x => x.Descricao)
                .HasColumnName("cte08_descricao")
                .HasMaxLength(30)
                .IsRequired();

            Property(x => x.Valor)
                .HasColumnName("cte08_valor")
                .HasTotalPrecision(2)
                .IsRequired();

            // Cascade is off, so the information row cannot be deleted while service items remain.
            HasRequired(e => e.Informacao).WithMany(e => e.Itens).HasForeignKey(e => e.CteInformacaoId).WillCascadeOnDelete(false);
        }
    }
}
