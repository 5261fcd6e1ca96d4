/*
 * Maps event records for fiscal documents onto the dfe08_eventosdfe table. The key combines the
 * document Id with the event code and sequence. Each event has a required empresa and may have a
 * cancelling user, and neither link cascades on delete.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE08Configuration : EntityTypeConfiguration<DFEventoDFe>
    {
        public DFE08Configuration()
        {
            ToTable("dfe08_eventosdfe");
            // Because the key is composite, one document Id can hold many events. For example, two
            // events with the same Id and code need different EventoSequencial values, or the
            // second insert breaks the key.
            HasKey(x => new { x.Id, x.EventoCodigo, x.EventoSequencial });

            Property(x => x.EventoCodigo)
                .HasColumnName("dfe08_eventocodigo")
                .HasMaxLength(6)
                .IsRequired();

            Property(x => x.EventoSequencial)
                .HasColumnName("dfe08_eventosequencial")
                .IsRequired();

            Property(x => x.Id)
                .HasColumnName("dfe08_id")
                .HasMaxLength(48)
                .IsRequired();

            // Correcao has no explicit nullability, so a string property here stays nullable.
            Property(x => x.Correcao)
                .HasColumnName("dfe08_correcao")
                .HasMaxLength(1000);

            Property(x => x.Data)
                .HasColumnName("dfe08_data")
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Property(x => x.EventoDescricao)
                .HasColumnName("dfe08_eventodescricao")
                .HasMaxLength(35)
                .IsRequired();

            Property(x => x.Justificativa)
                .HasColumnName("dfe08_justificativa")
                .HasMaxLength(255)
                .IsOptional();

            Property(x => x.ProtocoloCancelamentoExt)
                .HasColumnName("dfe08_protocolocancelamentoext")
                .HasMaxLength(15)
                .IsOptional();

            Property(x => x.RetornoData)
                .HasColumnName("dfe08_retornodata")
                .IsOptional();

            Property(x => x.RetornoProtocolo)
                .HasColumnName("dfe08_retornoprotocolo")
                .HasMaxLength(15)
                .IsOptional();

            // The cancelling user's column uses the seg02_ prefix. It is optional, so an event can
            // be saved without it.
            Property(x => x.UsuarioCancelamentoId)
                .HasColumnName("seg02_usuariocancelamentoid")
                .IsOptional();

            Property(x => x.UsuarioCancelamentoId)
                .HasColumnName("seg02_usuariocancelamentoid")
                .IsOptional();

            HasRequired(d => d.Empresa)
                .WithMany()
                .HasForeignKey(e => e.EmpresaId)
                .WillCascadeOnDelete(false);

            // HasOptional makes UsuarioCancelamentoId a nullable foreign key. With cascade off,
            // deleting a user still referenced here is rejected rather than clearing or removing
            // these rows.
            HasOptional(d => d.UsuarioCancelamento)
                .WithMany()
                .HasForeignKey(e => e.UsuarioCancelamentoId)
                .WillCascadeOnDelete(false);
        }
    }
}
