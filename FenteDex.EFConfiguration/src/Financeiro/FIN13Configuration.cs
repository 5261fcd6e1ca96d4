using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    /// <summary>
    /// Maps the events logged against a cash-register total onto fin13_caixas-totais-eventos. The
    /// rows are written and read by SQL; CaixaVendaTotal does not load them (FIN06 ignores Eventos).
    /// </summary>
    public class FIN13Configuration : EntityTypeConfiguration<CaixaVendaTotalEvento>
    {
        public FIN13Configuration()
        {
            ToTable("fin13_caixas-totais-eventos");
            HasKey(x => x.Id);

            // These members have no column and are never saved. Any value they hold comes from the
            // code that reads the rows.
            Ignore(x => x.OrigemId);
            Ignore(x => x.UsuarioNome);

            Property(x => x.Id).HasColumnName("fin13_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // CaixaId, TotalId and OperadorId have no relationship in this mapping. Only the user
            // link below is configured as a foreign key.
            Property(x => x.CaixaId).HasColumnName("fin05_id").IsRequired();
            Property(x => x.TotalId).HasColumnName("fin06_id").HasMaxLength(3).IsRequired();
            Property(x => x.OperadorId).HasColumnName("ent01_operadorid").IsOptional();
            Property(x => x.TipoId).HasColumnName("tip10_id").HasMaxLength(3).IsRequired();
            Property(x => x.DataHora).HasColumnName("fin13_datahora").IsRequired();
            Property(x => x.Historico).HasColumnName("fin13_historico").IsMaxLength().IsOptional();
            Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();

            HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
        }
    }
}
