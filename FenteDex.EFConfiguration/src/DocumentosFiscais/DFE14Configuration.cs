/*
 * Maps fiscal document models to table dfe14_modelos with EF6 fluent configuration. It sets up a
 * database-generated id, length-limited text, creation and change timestamps, and links to the
 * creating and changing users.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE14Configuration : EntityTypeConfiguration<DFModelo>
    {
        public DFE14Configuration()
        {
            ToTable("dfe14_modelos");

            HasKey(k => new
            {
                k.Id
            });
            // The database assigns Id on insert, so any value set before saving is not kept.
            Property(p => p.Id)
                .HasColumnName("dfe14_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();
            Property(p => p.DataAlteracao)
                .HasColumnName("dfe14_dataalteracao")
                .IsRequired();
            Property(p => p.DataCriacao)
                .HasColumnName("dfe14_datacriacao")
                .IsOptional();
            // Both text columns are required, so null is rejected but an empty string passes.
            // Their lengths are capped at 40 and 400.
            Property(p => p.Descricao)
                .HasColumnName("dfe14_descricao")
                .HasMaxLength(40)
                .IsRequired();
            Property(p => p.Observacoes)
                .HasColumnName("dfe14_observacoes")
                .HasMaxLength(400)
                .IsRequired();
            Property(p => p.UsuarioCriacaoId)
                .HasColumnName("seg02_idcriacao")
                .IsRequired();
            Property(p => p.UsuarioAlteracaoId)
                .HasColumnName("dfe14_usuarioalteracao")
                .IsOptional();

            // The changing user is optional and has no cascade rule set here. The creating user is
            // required, but deleting that user does not cascade.
            HasOptional(p => p.UsuarioAlteracao)
                .WithMany()
                .HasForeignKey(p => p.UsuarioAlteracaoId);
            HasRequired(p => p.UsuarioCriacao)
                .WithMany()
                .HasForeignKey(p => p.UsuarioCriacaoId)
                .WillCascadeOnDelete(false);
        }
    }
}
