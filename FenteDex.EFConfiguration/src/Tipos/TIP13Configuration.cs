/*
 * Maps TPExcessaoFiscal onto table tip13_excessoesfiscais, keyed by Id, with a required one-length
 * Tipo and a required Valor of at most 20.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP13Configuration : EntityTypeConfiguration<TPExcessaoFiscal>
    {
        public TIP13Configuration()
        {
            ToTable("tip13_excessoesfiscais");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("tip13_id")
                .IsRequired();
            // HasMaxLength(1) limits Tipo to a single character.
            Property(x => x.Tipo)
                .HasColumnName("tip13_tipo")
                .HasMaxLength(1)
                .IsRequired();
            Property(x => x.Valor)
                .HasColumnName("tip13_valor")
                .HasMaxLength(20)
                .IsRequired();
        }
    }
}
