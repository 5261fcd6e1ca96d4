/*
 * Maps the Usuario entity onto table seg02_usuarios through Entity Framework 6 fluent
 * configuration, all set in the constructor. It names the table, adds an index on Login and makes
 * Id the single key, whose values the application supplies because database generation is turned
 * off. Each property then gets a seg02_-prefixed column name plus its length, type and
 * nullability, which EF reads when this configuration is added to a model builder.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.EFConfiguration.Seguranca
{
    public class SEG02Configuration : EntityTypeConfiguration<Usuario>
    {
        public SEG02Configuration()
        {
            this.ToTable("seg02_usuarios");

            // The index is not marked unique, so it speeds lookups by login but does not stop two
            // rows from sharing a login.
            this.HasIndex(x => x.Login);

            //---------------------------------------------------------------

            this.HasKey(x => new {
                x.Id
            });

            //---------------------------------------------------------------

            this.Property(x => x.Id)
                .HasColumnName("seg02_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired()
            ;

            // IsOptional makes the column nullable, so the property can be saved without a value.
            this.Property(x => x.DashboardTempoAtualizacao)
                .HasColumnName("seg02_dashboardtempoatualizacao")
                .IsOptional()
            ;

            // HasColumnAnnotation only attaches a named "DefaultValue" annotation to the column in
            // the model. It changes the database only if migration code reads that annotation,
            // while IsRequired still makes the column non-null.
            this.Property(x => x.Desativado)
                .HasColumnName("seg02_desativado")
                .HasColumnAnnotation("DefaultValue", false)
                .IsRequired()
            ;

            this.Property(x => x.ForcaAlterarSenha)
                .HasColumnName("seg02_forcaalterarsenha")
                .IsRequired()
            ;

            // This gives a required column of at most 20 characters, and EF validation on
            // SaveChanges rejects a longer or null login.
            this.Property(x => x.Login)
                .HasColumnName("seg02_login")
                .HasMaxLength(20)
                .IsRequired()
            ;

            this.Property(x => x.PermiteLoginSecundario)
                .HasColumnName("seg02_permiteloginsecundario")
                .IsRequired()
            ;

            // The explicit varchar(max) replaces EF's default nvarchar mapping, so the column
            // stores non-Unicode text of unbounded length.
            this.Property(x => x.QrCodeSetup)
                .HasColumnName("seg02_qrcodesetup")
                .HasColumnType("varchar(max)")
                .IsOptional()
            ;

            // Both Senha (up to 45) and SenhaHash (up to 255) are required, so every user row must
            // carry a value for each.
            this.Property(x => x.Senha)
                .HasColumnName("seg02_senha")
                .HasMaxLength(45)
                .IsRequired()
            ;

            this.Property(x => x.SenhaHash)
                .HasColumnName("seg02_senhahash")
                .HasMaxLength(255)
                .IsRequired()
            ;

            this.Property(x => x.SetupCode)
                .HasColumnName("seg02_setupcode")
                .HasColumnType("varchar(max)")
                .IsOptional()
            ;

            this.Property(x => x.Sistema)
                .HasColumnName("seg02_sistema")
                .HasColumnAnnotation("DefaultValue", false)
                .IsRequired()
            ;

            // Same annotation pattern as Desativado, so the default applies only where migrations
            // honour the "DefaultValue" annotation.
            this.Property(x => x.TwoFactor)
                .HasColumnName("seg02_twofactor")
                .HasColumnAnnotation("DefaultValue", false)
                .IsRequired()
            ;
        }
    }
}
