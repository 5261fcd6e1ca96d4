/*
 * Maps PMPF to table aux15_pmpf, where one row holds an optional Valor for each combination of UF,
 * NCM and Tipo.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX15Configuration : EntityTypeConfiguration<PMPF>
    {
        public AUX15Configuration()
        {
            ToTable("aux15_pmpf");
            // The three-part key makes UF, NCM and Tipo unique together. The application supplies
            // all three, the database never generates them, and they are limited to 2, 8 and 20
            // characters.
            HasKey(x => new { x.UF, x.NCM, x.Tipo });
            Property(x => x.UF).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("aux15_uf").HasMaxLength(2);
            Property(x => x.NCM).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("aux15_ncm").HasMaxLength(8);
            Property(x => x.Tipo).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("aux15_tipo").HasMaxLength(20);
            Property(x => x.Valor).HasColumnName("aux15_valor").HasTotalPrecision(2).IsOptional();
        }
    }
}
