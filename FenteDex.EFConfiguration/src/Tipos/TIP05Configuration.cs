/*
 * Maps TPTributo to table tip05_tributos, with a required key Id and a required Nome of at most 35
 * characters.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP05Configuration : EntityTypeConfiguration<TPTributo>
    {
        public TIP05Configuration()
        {
            ToTable("tip05_tributos");
            HasKey(x => new { x.Id });
            // The key is exactly one character wide at most.
            Property(x => x.Id).HasColumnName("tip05_id").HasMaxLength(1).IsRequired();
            Property(x => x.Nome).HasColumnName("tip05_nome").HasMaxLength(35).IsRequired();
        }
    }
}
