/*
 * Maps a many-to-many join between cash-entry types and financial-entry types to table
 * rel40_tip06xtip10, keyed on both ids.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL40Configuration : EntityTypeConfiguration<REL40_TIP06xTIP10>
    {
        public REL40Configuration()
        {
            ToTable("rel40_tip06xtip10");

            HasKey(x => new { x.LancamentoCaixaId, x.LancamentoFinanceiroId });

            // LancamentoCaixaId maps to tip10_id and LancamentoFinanceiroId maps to tip06_id. Both
            // are codes of at most three characters.
            Property(x => x.LancamentoCaixaId).HasColumnName("tip10_id")
                                              .HasMaxLength(3)
                                              .IsRequired();

            Property(x => x.LancamentoFinanceiroId).HasColumnName("tip06_id")
                                                   .HasMaxLength(3)
                                                   .IsRequired();

            // Each principal exposes a REL40_TIP06xTIP10 collection, and cascade delete on both
            // sides removes link rows when either type is deleted.
            HasRequired(x => x.TPLancamentoCaixa).WithMany(x => x.REL40_TIP06xTIP10)
                       .HasForeignKey(x => x.LancamentoCaixaId)
                       .WillCascadeOnDelete(true);

            HasRequired(x => x.TPLancamentoFinanceiro).WithMany(x => x.REL40_TIP06xTIP10)
                       .HasForeignKey(x => x.LancamentoFinanceiroId)
                       .WillCascadeOnDelete(true);

        }
    }
}
