/*
 * Maps ControleUsoRegistro onto aud02_controleusoregistro. Each row stores a controller, a record
 * id, a session id and a user, with a timestamp and an optional note. Unlike the change-tracking
 * mapping, the user link here is required, so seg02_id is non-nullable and every row must point to
 * an existing user.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auditoria;

namespace FenteDex.EFConfiguration.Auditoria
{
    public class AUD02Configuration : EntityTypeConfiguration<ControleUsoRegistro>
    { // Aud02 - ControleUsoRegistro
        public AUD02Configuration()
        {
            ToTable("aud02_controleusoregistro");
            HasKey(e => e.Id);

            Property(e => e.Id).HasColumnName("aud02_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(e => e.Controller).HasColumnName("aud02_controller").HasMaxLength(200).IsRequired();
            Property(e => e.DataHora).HasColumnName("aud02_datahora").IsRequired();
            Property(e => e.Observacao).HasColumnName("aud02_observacao").HasColumnType("varchar(max)").IsOptional();
            // When EF validation is on, SaveChanges rejects values longer than the cap and does
            // not cut them short.
            Property(e => e.RegistroId).HasColumnName("aud02_registroid").HasMaxLength(240).IsRequired();
            // The session id is stored as a plain string in seg03_id; no relationship to a session
            // entity is set up for it.
            Property(e => e.SessaoId).HasColumnName("seg03_id").HasMaxLength(150).IsRequired();
            // Required, because of the HasRequired relationship below; deleting a user does not
            // cascade to these rows.
            Property(e => e.UsuarioId).HasColumnName("seg02_id").IsRequired();

            // Ignored
            Ignore(e => e.UsuarioNome);

            // Relacionamentos
            HasRequired(e => e.Usuario).WithMany().HasForeignKey(e => e.UsuarioId).WillCascadeOnDelete(false);
        }
    }
}
