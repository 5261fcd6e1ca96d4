/*
 * Maps the Sessao entity onto table seg03_sessoes with Entity Framework 6 fluent configuration,
 * all set in the constructor. Sessions use a composite key of their own Id plus UsuarioId, so the
 * same Id string can appear under different users. Two indexes are defined: one repeats the key
 * columns, and one leads with DataCriacao. Each session row must point at an existing Usuario, and
 * cascade delete is off, so the database refuses to delete a user who still has session rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.EFConfiguration.Seguranca
{
    public class SEG03Configuration : EntityTypeConfiguration<Sessao>
    {
        public SEG03Configuration()
        {
            this.ToTable("seg03_sessoes");

            // This index covers the same columns in the same order as the primary key.
            this.HasIndex(x => new {
                x.Id,
                x.UsuarioId
            });

            // Column order matters here: the index can serve queries that filter or sort on
            // DataCriacao first, then narrow by user and result.
            this.HasIndex(x => new {
                x.DataCriacao,
                x.UsuarioId,
                x.Resultado
            });

            //---------------------------------------------------------------

            this.HasKey(x => new {
                x.Id,
                x.UsuarioId
            });

            //---------------------------------------------------------------

            this.Property(x => x.Id)
                .HasColumnName("seg03_id")
                .HasMaxLength(150)
                .IsRequired()
            ;

            // Both expiry and logoff dates are nullable, so a session row can exist before either
            // is known.
            this.Property(x => x.DataExpiracao)
                .HasColumnName("seg03_dataexpiracao")
                .IsOptional()
            ;

            this.Property(x => x.DataLogoff)
                .HasColumnName("seg03_datalogoff")
                .IsOptional()
            ;

            this.Property(x => x.DataCriacao)
                .HasColumnName("seg03_datacriacao")
                .IsRequired()
            ;

            // The count is required, so a numeric value must always be stored.
            this.Property(x => x.HeartbeatTryCount)
                .HasColumnName("seg03_heartbeattrycount")
                .IsRequired()
            ;

            // Required text capped at 400 characters, so a longer value fails EF validation on
            // save.
            this.Property(x => x.Historico)
                .HasColumnName("seg03_historico")
                .HasMaxLength(400)
                .IsRequired()
            ;

            // Optional, up to 200 characters.
            this.Property(x => x.MQId)
                .HasColumnName("seg03_mqid")
                .HasMaxLength(200)
                .IsOptional()
            ;

            // An IP origin can hold up to 128 characters, and the column may be null.
            this.Property(x => x.IpOrigem)
                .HasColumnName("seg03_iporigem")
                .HasMaxLength(128)
                .IsOptional()
            ;

            this.Property(x => x.Online)
                .HasColumnName("seg03_online")
                .IsRequired()
            ;

            // Limited to one character, so each result is stored as a single code.
            this.Property(x => x.Resultado)
                .HasColumnName("seg03_resultado")
                .HasMaxLength(1)
                .IsRequired()
            ;

            // Optional, up to 3 characters, and may be null.
            this.Property(x => x.TipoLogoff)
                .HasColumnName("seg03_tipologoff")
                .HasMaxLength(3)
                .IsOptional()
            ;

            // The token is nullable and limited to 384 characters.
            this.Property(x => x.Token)
                .HasColumnName("seg03_token")
                .HasMaxLength(384)
                .IsOptional()
            ;

            // Stored in column seg02_id, the users table's key name. Marked required, as it is
            // part of the primary key and of a required link, which both demand a value.
            this.Property(x => x.UsuarioId)
                .HasColumnName("seg02_id")
                .IsRequired()
            ;

            //---------------------------------------------------------------

            this.HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false)
            ;
        }
    }
}
