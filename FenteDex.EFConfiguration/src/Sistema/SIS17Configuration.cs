/*
 * Maps TokenAutorizacao to the sis17_tokenautorizacoes table and connects each token to a required
 * Empresa, a required Usuario and an optional Operador, none of which cascade deletes onto tokens.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS17Configuration : EntityTypeConfiguration<TokenAutorizacao>
    {
        public SIS17Configuration()
        {
            ToTable("sis17_tokenautorizacoes");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("sis17_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.ChaveAutorizacao).HasColumnName("sis17_chaveautorizacao").HasMaxLength(60).IsRequired();
            Property(x => x.DataHora).HasColumnName("sis17_datahora").IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaId").IsRequired();
            Property(x => x.OperadorId).HasColumnName("ent01_operadorid").IsOptional();
            // UsuarioId is stored in seg02_id, the only foreign-key column here without the ent01
            // prefix.
            Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();
            Property(x => x.Origem).HasColumnName("sis17_origem").HasMaxLength(7).IsRequired();
            // Origem holds at most seven characters and OrigemId at most sixty, and both are
            // required.
            Property(x => x.OrigemId).HasColumnName("sis17_origemid").HasMaxLength(60).IsRequired();

            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            // OperadorId is nullable, so a token may exist without an Operador, whereas Empresa
            // and Usuario must both be set before saving.
            HasOptional(x => x.Operador).WithMany().HasForeignKey(x => x.OperadorId).WillCascadeOnDelete(false);
            HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
        }
    }
}
