/*
 * Maps TPDocumento to table tip02_documentos with four required string columns, each capped at its
 * own maximum length.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP02Configuration : EntityTypeConfiguration<TPDocumento>
    {
        public TIP02Configuration()
        {
            ToTable("tip02_documentos");
            // The key is a string of at most 5 characters that the application supplies.
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("tip02_id").HasMaxLength(5).IsRequired();
            Property(x => x.Nome).HasColumnName("tip02_nome").HasMaxLength(35).IsRequired();
            // Tipo holds a single character.
            Property(x => x.Tipo).HasColumnName("tip02_tipo").HasMaxLength(1).IsRequired();
            Property(x => x.Template).HasColumnName("tip02_template").HasMaxLength(100).IsRequired();
        }
    }
}
