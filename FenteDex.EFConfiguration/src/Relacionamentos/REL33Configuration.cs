/*
 * Maps entries that tie an action code, an account-plan type and a transactions value to table
 * rel33_tip14xtransacoes, along with a source script, a system field and an optional version.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL33Configuration : EntityTypeConfiguration<REL33_TIP14XTransacao>
    {
        public REL33Configuration()
        {
            ToTable("rel33_tip14xtransacoes");

            HasKey(x => new {x.Acao, x.TipoPCId, x.TransacaoId});

            Property(x => x.Acao).HasColumnName("rel33_acao")
                                 .HasMaxLength(1)
                                 .IsRequired();

            Property(x => x.TipoPCId).HasColumnName("tip14_id")
                                     .IsRequired();

            // TransacaoId is stored as text of up to 200 characters and has no relationship
            // configured, so only TipoPCId is checked against another table.
            Property(x => x.TransacaoId).HasColumnName("rel33_transacoes")
                                        .HasMaxLength(200)
                                        .IsRequired();

            // varchar(max) gives a non-Unicode column with no length limit for the script text.
            Property(x => x.ScriptOrigem).HasColumnName("rel33_scriptorigem")
                                         .HasColumnType("varchar(max)")
                                         .IsRequired();

            Property(x => x.Sistema).HasColumnName("rel33_sistema")
                                    .IsRequired();

            Property(x => x.Versao).HasColumnName("rel33_versao")
                                   .HasMaxLength(20)
                                   .IsOptional();

            HasRequired(x => x.TipoPlanoConta).WithMany()
                  .HasForeignKey(x => x.TipoPCId)
                  .WillCascadeOnDelete(false);
        }
    }
}
