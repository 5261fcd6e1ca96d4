/*
 * Maps ConciliacaoEstoque to est07_conciliacoesestoque with an identity key. The opening data is
 * required: the opening time, the opening user, the stock and the transaction. The closing time
 * and closing user are optional, so a row can be saved while still open and completed later. Four
 * relationships point to other entities, none of which gets a collection back, and none of them
 * cascades deletes.
 */
using FenteDex.BaseModels.Estoques;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Estoques
{
    public class EST07Configuration : EntityTypeConfiguration<ConciliacaoEstoque>
    {
        public EST07Configuration()
        {
            ToTable("est07_conciliacoesestoque");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("est07_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            // Consolidar is not mapped, so its value is not stored and is lost when the entity is
            // saved and read back.
            Ignore(x => x.Consolidar);

            Property(x => x.Balancete)
                .HasColumnName("est07_balancete")
                .IsRequired();

            Property(x => x.DataHoraAbertura)
                .HasColumnName("est07_datahoraabertura")
                .IsRequired();

            Property(x => x.DataHoraFechamento)
                .HasColumnName("est07_datahorafechamento")
                .IsOptional();

            Property(x => x.EstoqueId)
                .HasColumnName("est01_id")
                .IsRequired();

            Property(x => x.Observacao)
                .HasColumnName("est07_observacao")
                .HasColumnType("varchar(max)")
                .IsOptional();

            // TransacaoId is the foreign key for Transacao below, so its type follows that
            // entity's key, and this column holds at most 7 characters.
            Property(x => x.TransacaoId)
                .HasColumnName("sis06_transacaoid")
                .HasMaxLength(7)
                .IsRequired();

            Property(x => x.UsuarioAberturaId)
                .HasColumnName("seg02_usuarioaberturaid")
                .IsRequired();

            Property(x => x.UsuarioFechamentoId)
                .HasColumnName("seg02_usuariofechamentoid")
                .IsOptional();

            // WithMany() with no argument means Estoque has no collection of its reconciliations.
            HasRequired(x => x.Estoque)
                .WithMany()
                .HasForeignKey(x => x.EstoqueId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.Transacao)
                .WithMany()
                .HasForeignKey(x => x.TransacaoId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.UsuarioAbertura)
                .WithMany()
                .HasForeignKey(x => x.UsuarioAberturaId)
                .WillCascadeOnDelete(false);

            // Optional, matching the optional UsuarioFechamentoId above, so an open reconciliation
            // has no closing user yet.
            HasOptional(x => x.UsuarioFechamento)
                .WithMany()
                .HasForeignKey(x => x.UsuarioFechamentoId)
                .WillCascadeOnDelete(false);
        }
    }
}
