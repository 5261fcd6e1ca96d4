/*
 * Maps the VMERP lookup onto aux16_vmerp, keyed by UF, NCM and Tipo together, so there is one row
 * per state, code and type. The application supplies all key parts and Regiao; the database does
 * not generate them. Valor can be null, and its precision is set through a library extension.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX16Configuration : EntityTypeConfiguration<VMERP>
    { // Aux16 - VMERP
        public AUX16Configuration()
        {
            ToTable("aux16_vmerp");
            // Composite key: a second row with the same UF, NCM and Tipo is rejected, but the same
            // NCM can appear again under another state or type.
            HasKey(x => new
            {
                x.UF,
                x.NCM,
                x.Tipo
            });
            Property(x => x.UF).HasColumnName("aux16_uf").HasMaxLength(2).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(x => x.NCM).HasColumnName("aux16_ncm").HasMaxLength(8).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(x => x.Tipo).HasColumnName("aux16_tipo").HasMaxLength(20).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Regiao is not part of the key, so None here is the same as the default for a plain
            // column.
            Property(x => x.Regiao).HasColumnName("aux16_regiao").HasMaxLength(30).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // HasTotalPrecision comes from FenteDex.EFLibrary.Extensions and is called here with
            // 2.
            Property(x => x.Valor).HasColumnName("aux16_valor").HasTotalPrecision(2).IsOptional();
        }
    }
}
