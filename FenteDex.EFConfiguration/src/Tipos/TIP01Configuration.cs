/*
 * Maps TPEntidade to table tip01_entidades, keyed by a required string Codigo of at most 3
 * characters, and links it to its Entidades collection.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP01Configuration : EntityTypeConfiguration<TPEntidade>
    {
        public TIP01Configuration()
        {
            ToTable("tip01_entidades");
            HasKey(x => new { x.Codigo });
            Property(x => x.Codigo).HasColumnName("tip01_id").HasMaxLength(3).IsRequired();
            Property(x => x.Descricao).HasColumnName("tip01_descricao").HasMaxLength(60).IsRequired();

            // Each Entidade needs a TipoId; deletes are not cascaded, so removing a type row that
            // Entidades still reference fails at the database.
            HasMany(x => x.Entidades).WithRequired(x => x.TipoEntidade).HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);
        }
    }
}
