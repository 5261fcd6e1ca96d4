/*
 * Maps AliquotaSimplesNacional to table aux12_aliquotassimplesnacional, with one row per Id
 * holding a description and required percentage columns.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX12Configuration : EntityTypeConfiguration<AliquotaSimplesNacional>
    {
        public AUX12Configuration()
        {
            ToTable("aux12_aliquotassimplesnacional");
            HasKey(x => x.Id);
            // DatabaseGeneratedOption.None means the database never generates Id, so each insert
            // must set it, and two rows with the same Id conflict on the key.
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("aux12_id").IsRequired();
            // All seven percentage columns go through the shared HasPercentualPrecision extension,
            // so changing that extension changes the precision mapping of all seven at once.
            Property(x => x.Aliquota).HasColumnName("aux12_aliquota").IsRequired().HasPercentualPrecision();
            Property(x => x.COFINS).HasColumnName("aux12_cofins").IsRequired().HasPercentualPrecision();
            Property(x => x.CPP).HasColumnName("aux12_cpp").IsRequired().HasPercentualPrecision();
            Property(x => x.CSLL).HasColumnName("aux12_csll").IsRequired().HasPercentualPrecision();
            Property(x => x.Descricao).HasColumnName("aux12_descricao").IsRequired().HasMaxLength(40);
            Property(x => x.ICMS).HasColumnName("aux12_icms").IsRequired().HasPercentualPrecision();
            Property(x => x.IRPJ).HasColumnName("aux12_irpj").IsRequired().HasPercentualPrecision();
            Property(x => x.PIS).HasColumnName("aux12_pis").IsRequired().HasPercentualPrecision();
        }
    }
}
