/*
 * Maps DFProtocolo onto dfe10_protocolos. Each row is identified by the pair of origin name and
 * origin record id rather than by the access key. No navigation or foreign key is configured here,
 * so nothing ties these rows to an empresa at the database level.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE10Configuration : EntityTypeConfiguration<DFProtocolo>
    {
        public DFE10Configuration()
        {
            ToTable("dfe10_protocolos");
            // An OrigemId can appear once for each distinct Origem, so the same id under two
            // origins gives two rows.
            HasKey(x => new { x.Origem, x.OrigemId });
            // HasIndex without IsUnique creates a non-unique index, so lookups by access key are
            // indexed but duplicate keys are still allowed.
            HasIndex(x => x.ChaveAcesso);

            Property(x => x.Origem)
                .HasColumnName("dfe10_origem")
                .HasMaxLength(20)
                .IsRequired();

            Property(x => x.OrigemId)
                .HasColumnName("dfe10_origemid")
                .HasMaxLength(48)
                .IsRequired();

            Property(x => x.ChaveAcesso)
                .HasColumnName("dfe10_chaveacesso")
                .HasMaxLength(48)
                .IsRequired();

            Property(x => x.DataRetorno)
                .HasColumnName("dfe10_dataretorno")
                .IsRequired();

            Property(x => x.ContingenciaOffLine)
                .HasColumnName("dfe10_contingenciaoffline")
                .IsRequired();

            Property(x => x.Numero)
                .HasColumnName("dfe10_numero")
                .HasMaxLength(20)
                .IsRequired();

            // Xml is a non-Unicode varchar(max) whose nullability follows the property type.
            Property(x => x.Xml)
                .HasColumnName("dfe10_xml")
                .HasColumnType("varchar(max)");
        }
    }
}
