/*
 * Maps ControleAlteracao onto the aud01_changetracking table for Entity Framework 6. It sets the
 * key, column names, lengths and which columns are required, and adds an optional link to a user
 * row through seg02_id. Everything is set in the constructor, so EF applies it when an instance is
 * added to the model's configurations.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auditoria;

namespace FenteDex.EFConfiguration.Auditoria
{
    public class AUD01Configuration : EntityTypeConfiguration<ControleAlteracao>
    { // Aud01 - ControleAlteracao
        public AUD01Configuration()
        {
            ToTable("aud01_changetracking");
            HasKey(e => e.Id);
            // Adds a custom table annotation (Integracao = IN) to the model metadata; it does not
            // change any column mapping.
            HasTableAnnotation("Integracao", "IN");

            // Identity means the database assigns the key on insert, so an Id set in code before
            // saving is not sent.
            Property(e => e.Id).HasColumnName("aud01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(e => e.DataHora).HasColumnName("aud01_datahora").IsRequired();
            Property(e => e.Tabela).HasColumnName("aud01_tabela").HasMaxLength(200).IsRequired();
            // A nullable user column lets a change be recorded with no user, which matches the
            // optional relationship set below.
            Property(e => e.UsuarioId).HasColumnName("seg02_id").IsOptional();
            Property(e => e.ValorNovo).HasColumnName("aud01_valornovo").HasColumnType("varchar(max)").IsOptional();
            Property(e => e.ValorOriginal).HasColumnName("aud01_valororiginal").HasColumnType("varchar(max)").IsOptional();

            // Relacionamentos
            HasOptional(e => e.Usuario).WithMany().HasForeignKey(e => e.UsuarioId).WillCascadeOnDelete(false);
        }
    }
}
