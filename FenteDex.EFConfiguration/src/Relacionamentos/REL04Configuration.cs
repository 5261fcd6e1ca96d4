/*
 * Configures the REL04_TIP01xTIP02 link between document types and entity types as an explicit
 * entity. Each parent exposes a collection of these link rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL04Configuration : EntityTypeConfiguration<REL04_TIP01xTIP02>
    {
        public REL04Configuration()
        {
            ToTable("rel04_tip01xtip02");
            HasKey(x => new { x.TipoDocumentoId, x.TipoEntidadeId });
            // With DatabaseGeneratedOption.None, code must supply both ids.
            Property(x => x.TipoDocumentoId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("tip02_id").IsRequired();
            Property(x => x.TipoEntidadeId).HasColumnName("tip01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            // Neither side cascades, so a type that still has links here is not deleted along with
            // them.
            HasRequired(x => x.TipoDocumento).WithMany(x => x.TiposEntidades).HasForeignKey(x => x.TipoDocumentoId).WillCascadeOnDelete(false);
            HasRequired(x => x.TipoEntidade).WithMany(x => x.TiposDocumentos).HasForeignKey(x => x.TipoEntidadeId).WillCascadeOnDelete(false);
        }
    }
}
