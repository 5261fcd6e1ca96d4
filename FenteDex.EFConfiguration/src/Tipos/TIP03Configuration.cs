/*
 * Maps TPTelefone to table tip03_telefones with a required string key of at most 5 characters and
 * a required name of at most 35.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP03Configuration : EntityTypeConfiguration<TPTelefone>
    {
        public TIP03Configuration()
        {
            ToTable("tip03_telefones");
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("tip03_id").HasMaxLength(5).IsRequired();
            Property(x => x.Nome).HasColumnName("tip03_nome").HasMaxLength(35).IsRequired();
        }
    }
}
