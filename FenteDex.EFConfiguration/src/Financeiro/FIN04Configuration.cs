/*
 * Maps the TituloFinanceiroLancamento entity to the fin04_tituloslancamentos table for Entity
 * Framework 6. It sets the key, leaves in-memory properties out of the model, names and constrains
 * each stored column, and declares the foreign-key relations. Every rule is set in the
 * constructor, so it applies only once an instance is added to the model builder's configurations
 * when the model is built.
 */
namespace FenteDex.EFConfiguration.Financeiro
{
    using System.ComponentModel.DataAnnotations.Schema;

    using FenteDex.BaseModels.Financeiro;
    using FenteDex.EFLibrary.Extensions;

    public class FIN04Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<TituloFinanceiroLancamento>
    {
        public FIN04Configuration()
        {
            // Table & Column Mappings
            this.ToTable("fin04_tituloslancamentos");

            // Id alone is the key. Its column is an identity below, so EF leaves it out of inserts
            // and reads the generated value back after SaveChanges.
            this.HasKey(x => new { x.Id });

            // Ignored properties get no column and are neither loaded nor saved. Any value set on
            // them is lost once the entity is read back, so code that needs them must fill them
            // itself.
            this.Ignore(x => x.Acao);
            this.Ignore(x => x.AlineaId);
            this.Ignore(x => x.ConciliacaoId);
            this.Ignore(x => x.ContaId);
            this.Ignore(x => x.ContaCodigo);
            this.Ignore(x => x.ContaDescricao);
            this.Ignore(x => x.DataHoraConciliacao);
            this.Ignore(x => x.EntidadeCobradorId);
            this.Ignore(x => x.EntidadeFactoryId);
            this.Ignore(x => x.Inadimplente);
            this.Ignore(x => x.IsFactory);
            this.Ignore(x => x.IsTaxa);
            this.Ignore(x => x.ExisteNegociacao);
            this.Ignore(x => x.TaxaFactory);
            this.Ignore(x => x.TipoJurosFactory);
            this.Ignore(x => x.TituloId);
            this.Ignore(x => x.TipoCartao);
            this.Ignore(x => x.TipoLancamentoFinanceiroDescricao);
            this.Ignore(x => x.ValorAcrescimo);
            this.Ignore(x => x.ValorBruto);
            this.Ignore(x => x.ValorDesconto);
            this.Ignore(x => x.ValorLiquido);
            this.Ignore(x => x.ValorTitulo);
            this.Ignore(x => x.ValorTroco);

            // Column Mappings
            this.Property(x => x.Id).HasColumnName("fin04_id").IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // CaixaId uses column fin05_id, the same name as the key column of fin05_caixas in
            // FIN05Configuration. Because the column is optional, a row here may have no cash
            // register.
            this.Property(x => x.CaixaId).HasColumnName("fin05_id").IsOptional();
            this.Property(x => x.DataConferencia).HasColumnName("fin04_dataconferencia").IsOptional();
            this.Property(x => x.DataEstorno).HasColumnName("fin04_dataestorno").IsOptional();
            this.Property(x => x.DataLancamento).HasColumnName("fin04_datalancamento").IsRequired();
            this.Property(x => x.DataMovimento).HasColumnName("fin04_datamovimento").IsRequired();
            this.Property(x => x.DataPagamento).HasColumnName("fin04_datapagamento").IsOptional();
            this.Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            this.Property(x => x.Estornado).HasColumnName("fin04_estornado").IsRequired();
            this.Property(x => x.NominalId).HasColumnName("ent10_id").IsOptional();
            this.Property(x => x.Observacao).HasColumnName("fin04_observacao").IsOptional().HasColumnType("varchar(max)");
            this.Property(x => x.OperadorCaixaId).HasColumnName("ent01_operadorcaixaid").IsOptional();
            // Taxa and Valor take their precision from extension methods in
            // FenteDex.EFLibrary.Extensions rather than from an explicit HasPrecision call.
            this.Property(x => x.Taxa).HasColumnName("fin04_taxa").IsRequired().HasPercentualPrecision();
            // HasMaxLength limits these foreign-key columns to lengths of 3 and 7, so the key
            // values they reference must fit those sizes.
            this.Property(x => x.TipoLancamentoFinanceiroId).HasColumnName("tip06_id").IsRequired().HasMaxLength(3);
            this.Property(s => s.TransacaoId).HasColumnName("sis06_id").IsRequired().HasMaxLength(7);
            this.Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();
            this.Property(x => x.UsuarioConferenciaId).HasColumnName("seg02_conferenciaid").IsOptional();
            this.Property(x => x.UsuarioEstornoId).HasColumnName("seg02_estornoid").IsOptional();
            this.Property(p => p.Valor).HasColumnName("fin04_valor").IsRequired().HasTotalPrecision();

            // Relationship Mappings
            this.HasOptional(x => x.CaixaVenda).WithMany().HasForeignKey(x => x.CaixaId).WillCascadeOnDelete(false);
            // The required relations (Empresa, TipoLancamentoFinanceiro, Transacao, Usuario) match
            // the IsRequired columns above. The optional ones match IsOptional columns, which may
            // be null.
            this.HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Nominal).WithMany().HasForeignKey(x => x.NominalId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.OperadorCaixa).WithMany().HasForeignKey(x => x.OperadorCaixaId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.TipoLancamentoFinanceiro).WithMany().HasForeignKey(x => x.TipoLancamentoFinanceiroId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Transacao).WithMany().HasForeignKey(x => x.TransacaoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.UsuarioConferencia).WithMany().HasForeignKey(x => x.UsuarioConferenciaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.UsuarioEstorno).WithMany().HasForeignKey(x => x.UsuarioEstornoId).WillCascadeOnDelete(false);
        }
    }
}
