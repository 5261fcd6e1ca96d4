/*
 * Maps BandeiraDFE to table aux14_bandeirasdfe, keyed by Codigo, which is stored in column
 * aux14_id.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX14Configuration : EntityTypeConfiguration<BandeiraDFE>
    {
        public AUX14Configuration()
        {
            ToTable("aux14_bandeirasdfe");
            HasKey(x => x.Codigo);
            // DatabaseGeneratedOption.None makes the application supply each Codigo on insert.
            Property(x => x.Codigo).HasColumnName("aux14_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(x => x.Nome).HasColumnName("aux14_nome").IsRequired().HasMaxLength(200);
        }
    }
}
