/*
 * Maps TPGuardaDocumento to table tip09_guardadocumentos and links each row to its
 * GuardaDocumentos.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP09Configuration : EntityTypeConfiguration<TPGuardaDocumento>
    {
        public TIP09Configuration()
        {
            ToTable("tip09_guardadocumentos");
            HasKey(x => new { x.Id });
            // Identity makes the database assign Id on insert; EF then reads the value back into
            // the entity, unlike the tables that set None.
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).HasColumnName("tip09_id").IsRequired();
            Property(x => x.Nome).HasColumnName("tip09_nome").HasMaxLength(45).IsRequired();
            // Accept is required and can hold up to 200 characters.
            Property(x => x.Accept).HasColumnName("tip09_accept").HasMaxLength(200).IsRequired();

            // Each GuardaDocumentos row must reference a type through TipoGuardaDocumentoId, and
            // deletes do not cascade.
            HasMany(x => x.GuardaDocumentos).WithRequired(x => x.TipoGuardaDocumento).HasForeignKey(x => x.TipoGuardaDocumentoId).WillCascadeOnDelete(false);
        }
    }
}
