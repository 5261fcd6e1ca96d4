/*
 * Maps the DFDestinada entity onto the dfe07_destinadas table, setting the column name, length
 * limit and nullability of each property. Each row belongs to exactly one empresa through a
 * required foreign key whose column keeps the ent01_ prefix.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    /// <summary>
    /// Entity Framework applies these rules only after this configuration is registered with the
    /// model builder.
    /// </summary>
    public class DFE07Configuration : EntityTypeConfiguration<DFDestinada>
    {
        public DFE07Configuration()
        {
            ToTable("dfe07_destinadas");
            // Id is a string key of up to 48 characters and isn't marked as store-generated, so it
            // must be set before a row is inserted.
            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("dfe07_id")
                .HasMaxLength(48)
                .IsRequired();

            Property(x => x.DownloadPendente)
                .HasColumnName("dfe07_downloadpendente")
                .IsRequired();

            Property(x => x.Emissao)
                .HasColumnName("dfe07_emissao")
                .IsRequired();

            Property(x => x.EmitenteCodigo)
                .HasColumnName("dfe07_emitentecodigo")
                .HasMaxLength(14)
                .IsRequired();

            Property(x => x.EmitenteIE)
                .HasColumnName("dfe07_emitenteie")
                .HasMaxLength(14);

            Property(x => x.EmitenteNome)
                .HasColumnName("dfe07_emitentenome")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            // Motivo and Xml are mapped to varchar(max), a non-Unicode type, so their length isn't
            // capped by HasMaxLength.
            Property(x => x.Motivo)
                .HasColumnName("dfe07_motivo")
                .HasColumnType("varchar(max)")
                .IsOptional();

            Property(x => x.Numero)
                .HasColumnName("dfe07_numero")
                .IsOptional();

            Property(x => x.NSU)
                .HasColumnName("dfe07_nsu")
                .IsRequired();

            Property(x => x.Serie)
                .HasColumnName("dfe07_serie")
                .IsOptional();

            Property(x => x.Situacao)
                .HasColumnName("dfe07_situacao")
                .IsRequired();

            // The type code is capped at a single character.
            Property(x => x.TipoOperacao)
                .HasColumnName("dfe07_tipooperacao")
                .HasMaxLength(1)
                .IsRequired();

            Property(x => x.Valor)
                .HasColumnName("dfe07_valor")
                .IsRequired();

            // Nullability isn't configured here, so it follows the property's type.
            Property(x => x.Xml)
                .HasColumnName("dfe07_xml")
                .HasColumnType("varchar(max)");

            // WithMany() with no argument leaves Empresa without a collection pointing back here.
            // With cascade turned off, deleting an empresa that still has rows here fails instead
            // of removing those rows.
            HasRequired(d => d.Empresa)
                .WithMany()
                .HasForeignKey(e => e.EmpresaId)
                .WillCascadeOnDelete(false);
        }
    }
}
