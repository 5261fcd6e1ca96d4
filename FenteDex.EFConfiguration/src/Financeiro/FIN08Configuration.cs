/*
 * Maps the Cartao entity onto fin08_cartoes for Entity Framework 6. The constructor sets the key
 * and columns, leaves display members such as supplier name, total and last movement out of the
 * schema, and declares links to flag, reconciler, account, company, supplier, type and pending
 * reconciliation items. Cascade delete is off on every link, so the database refuses to delete a
 * row that a card still references.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;
using System.Data.Entity.Spatial;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN08Configuration : EntityTypeConfiguration<Cartao>
    {
        #region Construtor
        public FIN08Configuration()
        {
            ToTable("fin08_cartoes");

            #region Mapeamento da classe
            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("fin08_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.BandeiraId)
                .HasColumnName("aux14_id")
                .IsOptional();

            Property(x => x.CartaoTipo)
                .HasColumnName("tip16_id")
                .HasMaxLength(5)
                .IsOptional();

            Property(x => x.ConciliadoraCartaoId)
                .HasColumnName("sis14_id")
                .IsOptional();

            // Required, so every card must point to an existing ContaCorrente; that account cannot
            // be deleted while cards use it.
            Property(x => x.ContaCorrenteId)
                .HasColumnName("fin07_id")
                .IsRequired();

            // Conta gets no column; the stored account link is the ContaCorrente navigation
            // configured below.
            Ignore(x => x.Conta);

            Property(x => x.Desativado)
                .HasColumnName("fin08_desativado")
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Ignore(x => x.FornecedorCodigo);

            Property(x => x.FornecedorId)
                .HasColumnName("ent01_fornecedorid")
                .IsOptional();

            Ignore(x => x.FornecedorInfo);

            Ignore(x => x.FornecedorNome);

            Property(x => x.Nome)
                .HasColumnName("fin08_nome")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.PrazoReembolso)
                .HasColumnName("fin08_prazoreembolso")
                .IsRequired();

            Property(p => p.TaxaAdministrativa)
                .HasColumnName("fin08_taxaadministrativa")
                .HasPercentualPrecision();

            Ignore(x => x.Total);
            Ignore(x => x.UltimaMovimentacao);

            this.HasOptional(x => x.BandeiraDfe)
                .WithMany(x => x.Cartoes)
                .HasForeignKey(x => x.BandeiraId)
                .WillCascadeOnDelete(false);

            this.HasOptional(x => x.ConciliadoraCartao)
                .WithMany(x => x.Cartoes)
                .HasForeignKey(x => x.ConciliadoraCartaoId)
                .WillCascadeOnDelete(false);

            // WithMany() with no argument means ContaCorrente has no card collection; only Cartao
            // navigates this link.
            this.HasRequired(x => x.ContaCorrente)
                .WithMany()
                .HasForeignKey(x => x.ContaCorrenteId)
                .WillCascadeOnDelete(false);

            this.HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);

            this.HasOptional(x => x.Fornecedor)
                .WithMany(x => x.Cartoes)
                .HasForeignKey(x => x.FornecedorId)
                .WillCascadeOnDelete(false);

            // Each pending item needs a CartaoId, and with cascade off a card that still has
            // pending items cannot be deleted.
            this.HasMany(x => x.PendenciasConciliacaoCartao)
                .WithRequired(x => x.Cartao)
                .HasForeignKey(x => x.CartaoId)
                .WillCascadeOnDelete(false);

            // The foreign key is CartaoTipo, stored in tip16_id with at most 5 characters, so
            // TipoCartao's key must be a string of the same length.
            this.HasOptional(x => x.TipoCartao)
                .WithMany(x => x.Cartoes)
                .HasForeignKey(x => x.CartaoTipo)
                .WillCascadeOnDelete(false);

            #endregion
        }
        #endregion
    }
}
