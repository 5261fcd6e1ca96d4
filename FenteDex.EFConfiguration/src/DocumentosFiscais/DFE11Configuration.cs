/*
 * Maps number-void requests (DFInutilizacaoDeNumero) onto dfe11_inutilizacoesdenumeros. Each row
 * holds the model, series, a required NumeroInicial to NumeroFinal range and a justification. The
 * processing date, protocol, return message and XML are nullable. The database generates the key,
 * and two helper properties are excluded from the table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades.Proxy;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE11Configuration : EntityTypeConfiguration<DFInutilizacaoDeNumero>
    {
        public DFE11Configuration()
        {
            ToTable("dfe11_inutilizacoesdenumeros");
            // A single-member anonymous type gives the same key as HasKey(x => x.Id).
            HasKey(x => new { x.Id });
            // EmpresaInfo and Numeros aren't mapped, so they come back unset when a row is loaded
            // and must be filled in by other code.
            Ignore(x => x.EmpresaInfo);
            Ignore(x => x.Numeros);

            // Identity means the database assigns Id on insert, and Entity Framework writes the
            // generated value back to the entity after SaveChanges.
            Property(x => x.Id)
                .HasColumnName("dfe11_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            // DataProcessamento, Protocolo, MensagemRetorno and Xml are optional, so a request can
            // be stored before any of them is known.
            Property(x => x.DataProcessamento)
                .HasColumnName("dfe11_dataprocessamento")
                .IsOptional();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Property(x => x.Justificativa)
                .HasColumnName("dfe11_justificativa")
                .HasMaxLength(255)
                .IsRequired();

            Property(x => x.Modelo)
                .HasColumnName("dfe11_modelo")
                .HasMaxLength(2)
                .IsRequired();

            // Both ends of the range are required. No check here makes NumeroInicial less than or
            // equal to NumeroFinal.
            Property(x => x.NumeroFinal)
                .HasColumnName("dfe11_numerofinal")
                .IsRequired();

            Property(x => x.NumeroInicial)
                .HasColumnName("dfe11_numeroinicial")
                .IsRequired();

            Property(x => x.Protocolo)
                .HasColumnName("dfe11_protocolo")
                .HasMaxLength(15)
                .IsOptional();

            Property(x => x.MensagemRetorno)
                .HasColumnName("dfe11_mensagemretorno")
                .HasMaxLength(1000)
                .IsOptional();

            Property(x => x.Serie)
                .HasColumnName("dfe11_serie")
                .HasMaxLength(3)
                .IsRequired();

            Property(x => x.Xml)
                .HasColumnName("dfe11_xml")
                .HasColumnType("varchar(max)")
                .IsOptional();

            // The link to the empresa is required and doesn't cascade, so deleting an empresa that
            // still has void requests fails.
            HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);
        }
    }
}
