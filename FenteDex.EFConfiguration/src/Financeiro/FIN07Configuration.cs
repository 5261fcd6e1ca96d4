/*
 * Maps the ContaCorrente entity onto the fin07_contascorrentes table for Entity Framework 6
 * code-first. The constructor sets the key and index and leaves computed members out of the
 * schema. It then gives each stored property its column name, length and nullability, and finally
 * wires the optional links to Banco, Entidade, Usuario and Parametros. A renamed column or changed
 * length needs a matching schema change.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;
using System.Data.Entity.Spatial;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN07Configuration : EntityTypeConfiguration<ContaCorrente>
    {
        #region Construtor
        public FIN07Configuration()
        {
            ToTable("fin07_contascorrentes");

            #region Mapeamento da classe
            HasKey(x => x.Id);
            // Composite index in the order entity, code, type; it is not declared unique, so the
            // database accepts repeated code and type pairs for one entity.
            this.HasIndex(x => new { x.EntidadeId, x.Codigo, x.Tipo });

            // Ignored members get no column, so EF never loads or saves them and other code must
            // fill them.
            Ignore(x => x.BloqueioAutomaticoDocumentosVencidos);
            Ignore(x => x.DataVencimento);
            Ignore(x => x.EmpresaId);
            Ignore(x => x.FornecerDadosVendaNominal);
            Ignore(x => x.ForcarIdVeiculoVenda);
            Ignore(x => x.CCGrupoInfo);
            Ignore(x => x.Nominal);
            Ignore(x => x.RestritoAOrigem);
            Ignore(x => x.SaldoCredito);
            Ignore(x => x.SaldoLiquido);
            Ignore(x => x.TotalCredito);
            Ignore(x => x.TotalDebito);
            Ignore(x => x.UltimaCompra);
            Ignore(x => x.UltimoDeposito);

            Property(x => x.Id)
                .HasColumnName("fin07_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.Agencia)
                .HasColumnName("fin07_agencia")
                .HasMaxLength(10)
                .IsOptional();

            // The 3-character length matches a string key; BancoId is the foreign key to Banco
            // below, so both sides must keep the same type and length.
            Property(x => x.BancoId)
                .HasColumnName("aux09_id")
                .HasMaxLength(3)
                .IsOptional();

            Property(x => x.Codigo)
                .HasColumnName("fin07_codigo")
                .HasMaxLength(18)
                .IsRequired();

            Property(x => x.ContaIdGrupo)
                .HasColumnName("fin07_grupoid")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsOptional();

            Property(x => x.DataBloqueio)
                .HasColumnName("fin07_databloqueio")
                .IsOptional();

            Property(x => x.Descricao)
                .HasColumnName("fin07_descricao")
                .HasMaxLength(45)
                .IsOptional();

            Property(x => x.Desativado)
                .HasColumnName("fin07_desativado")
                .IsRequired();

            Property(x => x.EntidadeId)
                .HasColumnName("ent01_id")
                .IsOptional();

            Property(x => x.Favorita)
                .HasColumnName("fin07_favorita")
                .IsRequired();

            Property(x => x.Limite)
                .HasColumnName("fin07_limite")
                .HasTotalPrecision();

            Property(x => x.NumeroConta)
                .HasColumnName("fin07_numeroconta")
                .HasMaxLength(15)
                .IsOptional();

            Property(x => x.SaldoAtual)
                .HasColumnName("fin07_saldoatual")
                .HasTotalPrecision();
            
            Property(x => x.SomenteTicketPrePago)
                .HasColumnName("fin07_somenteticketprepago")
                .IsRequired();

            Property(x => x.Tipo)
                .HasColumnName("fin07_tipo")
                .HasMaxLength(3)
                .IsRequired();

            Property(x => x.UsuarioAlteracaoId)
                .HasColumnName("seg02_alteracaoid")
                .IsOptional();

            Property(x => x.UsuarioCadastroId)
                .HasColumnName("seg02_cadastroid")
                .IsOptional();

            // Every link except Parametros turns cascade off, so deleting a referenced bank,
            // entity or user fails rather than removing the conta.
            this.HasOptional<Banco>(x => x.Banco).WithMany().HasForeignKey(x => x.BancoId).WillCascadeOnDelete(false);
            this.HasOptional<Entidade>(x => x.Entidade).WithMany(x => x.ContasCorrentes).HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            // Parametros is a zero-or-one dependent that shares the conta's key; cascade is on, so
            // deleting a conta also deletes its Parametros row.
            this.HasOptional(e => e.Parametros).WithRequired(e => e.ContaCorrente).WillCascadeOnDelete(true);
            this.HasOptional<Usuario>(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.UsuarioAlteracaoId).WillCascadeOnDelete(false);
            this.HasOptional<Usuario>(x => x.UsuarioCadastro).WithMany().HasForeignKey(x => x.UsuarioCadastroId).WillCascadeOnDelete(false);

            #endregion
        }
        #endregion
    }
}
