/*
 * Maps the cash-sale entry entity onto its database table for Entity Framework 6 through a single
 * constructor that chains fluent calls. It sets the table, key, and a lookup index, and excludes a
 * set of properties from storage. It binds each stored property to a named column with its length
 * and nullability. It also wires the relations to the parent cash record, operator, entry type,
 * financial document, editing user and negotiations, including a join table for the negotiations.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN25Configuration : EntityTypeConfiguration<CaixaVendaLancamento>
    {
        public FIN25Configuration()
        {
            ToTable("fin25_caixas-lancamentos");

            // Composite index ordered parent id first, so queries that list the entries of one
            // cash record can seek on CaixaId and read them in Id order.
            HasIndex(x => new { x.CaixaId, x.Id });

            HasKey(x => new { x.Id });

            // Each ignored property gets no column and is neither saved nor loaded by EF, so its
            // value exists only in memory on the object after a query.
            Ignore(x => x.Acao);

            Ignore(x => x.AcaoCTX);

            Ignore(x => x.AcaoCTXLevel);

            Ignore(x => x.Anexo);

            Ignore(x => x.CaixaData);

            Ignore(x => x.CaixaTurno);

            Ignore(x => x.ClienteCodigo);

            Ignore(x => x.ClienteNome);

            Ignore(x => x.ContaDestino);

            Ignore(x => x.ContaDestinoDescricao);

            Ignore(x => x.ContaOrigem);

            Ignore(x => x.ContaOrigemDescricao);

            Ignore(x => x.EmpresaId);

            Ignore(x => x.ItensNegociacao);

            Ignore(x => x.OperadorCodigo);

            Ignore(x => x.OperadorContaCorrenteId);

            Ignore(x => x.OperadorSelecaoContaCorrenteId);

            Ignore(x => x.OperadorIdSelecao);

            Ignore(x => x.OperadorNome);

            Ignore(x => x.TipoContaId);

            Ignore(x => x.TitulosFinanceiros);
            
            Ignore(x => x.ViasImpressao);

            // The database assigns Id on insert, and EF reads the new value back into the entity
            // after SaveChanges.
            Property(x => x.Id).HasColumnName("fin25_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();

            Property(x => x.Carro).HasColumnName("fin25_carro").HasMaxLength(20).IsOptional();

            Property(x => x.CheckData).HasColumnName("fin25_conferenciadata").IsOptional();

            Property(x => x.CheckUsuario).HasColumnName("seg02_conferenciausuario").IsOptional();

            // This is the only relation here that cascades, so deleting a cash record also deletes
            // all of its entries.
            HasRequired(x => x.CaixaVenda).WithMany(x => x.Lancamentos).HasForeignKey(x => x.CaixaId).WillCascadeOnDelete(true);

            // None means the database never generates CaixaId; the value comes from the
            // application or from fixup of the CaixaVenda navigation.
            Property(x => x.CaixaId).HasColumnName("fin05_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

            Property(x => x.Data).HasColumnName("fin25_data").IsRequired();

            Property(x => x.DataAlteracao).HasColumnName("fin25_dataalteracao").IsOptional();

            Property(x => x.Descricao).HasColumnName("fin25_descricao").HasMaxLength(60).IsRequired();

            Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsOptional();

            // Cascade is off, so deleting a financial document is not propagated to entries that
            // reference it.
            HasOptional(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId).WillCascadeOnDelete(false);

            Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();

            Property(x => x.DtkId).HasColumnName("fin25_dtkid").HasMaxLength(100).IsOptional();

            Property(x => x.Historico).HasColumnName("fin25_historico").HasMaxLength(1000).IsOptional();

            Property(x => x.KM).HasColumnName("fin25_km").IsOptional();

            Property(x => x.Motorista).HasColumnName("fin25_motorista").HasMaxLength(40).IsOptional();

            // Unlike the other text columns, this one has no length cap.
            Property(x => x.Observacao).HasColumnName("fin25_observacao").HasColumnType("varchar(max)").IsOptional();

            // The many-to-many link lives in a join table, with fin25_id pointing to this entry
            // and fin19_id pointing to the negotiation, so one entry can link to many negotiations
            // and the reverse.
            HasMany(x => x.Negociacao).WithMany(x => x.CaixasLancamentos).Map(x =>
            {
                x.ToTable("rel29_fin25xfin19");

                x.MapLeftKey("fin25_id");

                x.MapRightKey("fin19_id");
            });

            // Every entry must have an operator, and deleting that operator does not cascade to
            // the entries.
            HasRequired(x => x.Operador).WithMany().HasForeignKey(x => x.OperadorId).WillCascadeOnDelete(false);

            Property(x => x.OperadorId).HasColumnName("ent01_operadorid").IsRequired();

            Property(x => x.OrigemId).HasColumnName("fin25_origemid").HasMaxLength(200).IsOptional();

            Property(x => x.Placa).HasColumnName("fin25_placa").HasMaxLength(10).IsOptional();

            Property(x => x.PlanoDeContaId).HasColumnName("fin01_id").HasMaxLength(12).IsOptional();

            // The entry type is required and is reachable back through LancamentosCaixa; TipoId is
            // a string key of up to 3 characters.
            HasRequired(x => x.TipoLancamento).WithMany(x => x.LancamentosCaixa).HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);

            Property(x => x.TipoId).HasColumnName("tip10_id").HasMaxLength(3).IsRequired();

            Property(x => x.TransacaoId).HasColumnName("sis06_id").HasMaxLength(7).IsOptional();

            // The editing user is optional and nullable, and is set only when the entry has been
            // altered.
            HasOptional(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.UsuarioAlteracaoId).WillCascadeOnDelete(false);

            Property(p => p.UsuarioAlteracaoId).HasColumnName("seg02_usuarioalteracaoid").IsOptional();

            Property(p => p.Valor).HasColumnName("fin25_valor").HasMaxScale().IsRequired();

            Property(p => p.ValorOriginal).HasColumnName("fin25_valororiginal").HasMaxScale().IsOptional();
        }
    }
}
