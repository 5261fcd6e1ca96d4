/*
 * Maps the EFDPISCOFINS code table onto aux17_efdpiscofins, with a single Id key that the
 * application assigns. Each row has a code, an optional parent code, a CST, a description and a
 * group. The text columns have length caps.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX17Configuration : EntityTypeConfiguration<EFDPISCOFINS>
    { // Aux17 - EFDPISCOFINS
        public AUX17Configuration()
        {
            ToTable("aux17_efdpiscofins");
            HasKey(x => x.Id);
            // With None, each insert must set Id explicitly; two new rows left at the default
            // value would collide on the key.
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("aux17_id").IsRequired();
            Property(x => x.Codigo).HasColumnName("aux17_codigo").HasMaxLength(3).IsRequired();
            // CodigoPai is only a nullable column the same size as Codigo; no foreign key is set
            // up for it here.
            Property(x => x.CodigoPai).HasColumnName("aux17_codigopai").HasMaxLength(3).IsOptional();
            Property(x => x.CST).HasColumnName("aux17_cst").HasMaxLength(2).IsRequired();
            Property(x => x.Descricao).HasColumnName("aux17_descricao").HasMaxLength(500).IsRequired();
            Property(x => x.Grupo).HasColumnName("aux17_grupo").IsRequired();
        }
    }
}
