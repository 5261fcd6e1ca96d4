/*
 * Maps the TokenApi entity onto table seg04_tokensapi with Entity Framework 6 fluent
 * configuration, all set in the constructor. Id is a string key of up to 150 characters. Each
 * token records the user who created it as a required link and the user who last changed it as an
 * optional one. Neither link cascades on delete, so users referenced by tokens cannot be removed
 * while those rows remain.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.EFConfiguration.Seguranca
{
    public class SEG04Configuration : EntityTypeConfiguration<TokenApi>
    {
        public SEG04Configuration()
        {
            this.ToTable("seg04_tokensapi");

            // This index covers only Id, the same column as the primary key.
            this.HasIndex(x => new {
                x.Id
            });

            //---------------------------------------------------------------

            this.HasKey(x => new {
                x.Id
            });

            //---------------------------------------------------------------

            this.Property(x => x.Id)
                .HasColumnName("seg04_id")
                .HasMaxLength(150)
                .IsRequired()
            ;

            this.Property(x => x.DataCriacao)
                .HasColumnName("seg04_datacriacao")
                .IsRequired()
            ;

            // The validity length in days is required, so every token row stores a number.
            this.Property(x => x.DiasValidade)
                .HasColumnName("seg04_diasvalidade")
                .IsRequired()
            ;

            // Scopes are kept in a single required text column of up to 500 characters.
            this.Property(x => x.Scopes)
                .HasColumnName("seg04_scopes")
                .HasMaxLength(500)
                .IsRequired()
            ;

            this.Property(x => x.Secret)
                .HasColumnName("seg04_secret")
                .HasMaxLength(256)
                .IsRequired()
            ;

            // Both user foreign-key columns carry the users table's seg02_ prefix. This one is
            // nullable, matching the optional UsuarioAlteracao link below.
            this.Property(x => x.UsuarioAlteracaoId)
                .HasColumnName("seg02_alteracaoid")
                .IsOptional()
            ;

            this.Property(x => x.UsuarioCadastroId)
                .HasColumnName("seg02_cadastroid")
                .IsRequired()
            ;

            //---------------------------------------------------------------

            this.HasOptional(x => x.UsuarioAlteracao)
                .WithMany()
                .HasForeignKey(x => x.UsuarioAlteracaoId)
                .WillCascadeOnDelete(false)
            ;

            // The creator link is required, so every token must reference an existing user through
            // seg02_cadastroid.
            this.HasRequired(x => x.UsuarioCadastro)
                .WithMany()
                .HasForeignKey(x => x.UsuarioCadastroId)
                .WillCascadeOnDelete(false)
            ;

            //---------------------------------------------------------------
        }
    }
}
