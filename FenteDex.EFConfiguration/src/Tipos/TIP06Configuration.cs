/*
 * Maps TPLancamentoFinanceiro to table tip06_lancamentosfinanceiros, keyed by a string of at most
 * 3 characters, with every column required.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP06Configuration : EntityTypeConfiguration<TPLancamentoFinanceiro>
    {
        public TIP06Configuration()
        {
            ToTable("tip06_lancamentosfinanceiros");
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("tip06_id").HasMaxLength(3).IsRequired();
            // Acao holds a single character.
            Property(x => x.Acao).HasColumnName("tip06_acao").HasMaxLength(1).IsRequired();
            Property(x => x.Descricao).HasColumnName("tip06_descricao").HasMaxLength(40).IsRequired();
            // MovimentaCaixa and Ordem have no length limit, so they are not strings, and both
            // must always have a value.
            Property(x => x.MovimentaCaixa).HasColumnName("tip06_movimentacaixa").IsRequired();
            Property(x => x.Ordem).HasColumnName("tip06_ordem").IsRequired();
        }
    }
}
