/*
 * Maps the ServicoSefaz entity onto the sis05_servicossefaz table with the Entity Framework 6
 * fluent API. The constructor sets the table name, a five-part composite key with an index over
 * the same columns, and then gives each property a sis05_ column name, a length limit for strings
 * and a required or optional flag.
 */
using FenteDex.BaseModels.Sistema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS05Configuration : EntityTypeConfiguration<ServicoSefaz>
    {
        public SIS05Configuration()
        {
            ToTable("sis05_servicossefaz");

            // The key has five parts, so only one row may exist for each combination of Ambiente,
            // Estado, Modelo, Servico and VersaoLayout; two rows that differ only in Url would
            // collide.
            HasKey(x => new { x.Ambiente, x.Estado, x.Modelo, x.Servico, x.VersaoLayout });
            // The index lists the key columns in the same order as the key.
            HasIndex(x => new { x.Ambiente, x.Estado, x.Modelo, x.Servico, x.VersaoLayout });
            
            Property(x => x.Ambiente).HasColumnName("sis05_ambiente").HasMaxLength(1).IsRequired();
            Property(x => x.Estado).HasColumnName("sis05_estado").HasMaxLength(78).IsRequired();
            Property(x => x.Modelo).HasColumnName("sis05_modelo").HasMaxLength(10).IsRequired();
            Property(x => x.Servico).HasColumnName("sis05_servico").HasMaxLength(30).IsRequired();
            Property(x => x.VersaoLayout).HasColumnName("sis05_versaolayout").HasMaxLength(5).IsRequired();
            Property(x => x.Assincrono).HasColumnName("sis05_assincrono").IsRequired();
            // This and the four columns below are nullable strings, so a service row may be saved
            // without a body tag, SOAP action, namespace or URLs.
            Property(x => x.BodyTagName).HasColumnName("sis05_bodytagname").HasMaxLength(30).IsOptional();
            Property(x => x.HasHeader).HasColumnName("sis05_hasheader").IsRequired();
            Property(x => x.SoapAction).HasColumnName("sis05_soapaction").HasMaxLength(400).IsOptional();
            Property(x => x.TargetNS).HasColumnName("sis05_targetns").HasMaxLength(400).IsOptional();
            Property(x => x.Url).HasColumnName("sis05_url").HasMaxLength(400).IsOptional();
            Property(x => x.UrlChave).HasColumnName("sis05_urlChave").HasMaxLength(400).IsOptional();
        }
    }
}
