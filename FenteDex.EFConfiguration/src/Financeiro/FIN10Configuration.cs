/*
 * Maps FinanceiroDocumentoInfo onto the fin10_documentofinanceiroinfo table for Entity Framework
 * 6. All of the mapping sits in the constructor, and EF applies it when an instance is added to
 * the model builder's configurations. The constructor declares the table, an extra index, the key,
 * the properties left out of the schema, then each column's name, size and nullability, and last
 * the foreign-key relationships. Those relationships reuse key properties mapped above, so the
 * column names given there are the ones the foreign keys use. None of the relationships cascade on
 * delete, so removing a referenced row does not remove the fin10 rows that point at it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Seguranca;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN10Configuration : EntityTypeConfiguration<FinanceiroDocumentoInfo>
    {
        public FIN10Configuration()
        {
            ToTable("fin10_documentofinanceiroinfo");

            // Composite index with aux10_id leading, so queries that filter on aux10_id alone can
            // use it. Id comes second in the index.
            HasIndex(x => new { x.DocumentoFinanceiroId, x.Id });

            // The primary key is Id alone; the index above is separate and does not replace it.
            HasKey(x => x.Id);

            // Ignored properties get no column, so they are never loaded from or written to the
            // table. Their values exist only on the in-memory object, and code that needs them
            // must fill them after a query.
            Ignore(x => x.CartaoBandeiraDFe);
            Ignore(x => x.CartaoFornecedorCodigo);
            Ignore(x => x.ClienteCodigo);
            Ignore(x => x.ClienteId);
            Ignore(x => x.ClienteNome);
            Ignore(x => x.ContaCorrenteCheque);
            Ignore(x => x.ContaCorrenteDescricao);
            Ignore(x => x.ContaCorrenteTipo);
            Ignore(x => x.PermiteParcelamento);
            Ignore(x => x.SaldoDisponivel);
            Ignore(x => x.TipoPagamentoDFe);

            // Identity column: the database assigns fin10_id on insert and EF reads it back into
            // Id after saving, so a value set on Id before an insert is not stored.
            Property(x => x.Id).HasColumnName("fin10_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Agencia).HasColumnName("fin10_agencia").HasMaxLength(10).IsOptional();
            Property(x => x.AlineaDevolucaoChequeId).HasColumnName("aux18_id").IsOptional();
            // Neither IsOptional nor IsRequired is called here, so nullability follows EF's
            // convention for the property's CLR type. varchar(max) stores non-Unicode text with no
            // length limit.
            Property(x => x.AssinaturaDigital).HasColumnName("fin10_assinaturadigital").HasColumnType("varchar(max)");
            Property(x => x.Autorizacao).HasColumnName("fin10_autorizacao").HasMaxLength(60).IsOptional();
            // BancoId is a plain string of at most 3 characters. Unlike most *Id properties here,
            // no relationship below uses it as a foreign key.
            Property(x => x.BancoId).HasColumnName("fin10_banco").HasMaxLength(3).IsOptional();
            Property(x => x.Carencia).HasColumnName("fin10_carencia").IsOptional();
            Property(x => x.CaixaId).HasColumnName("fin05_id").IsOptional();
            Property(x => x.CartaoId).HasColumnName("fin08_id").IsOptional();
            Property(x => x.CartaoNome).HasColumnName("fin10_cartaonome").HasMaxLength(100).IsOptional();
            // CartaoTipo is a string of up to 5 characters that doubles as the foreign key to
            // TipoCartao below, so its type must match that entity's key type.
            Property(x => x.CartaoTipo).HasColumnName("tip16_id").HasMaxLength(5).IsOptional();
            Property(x => x.Comprovante).HasColumnName("fin10_comprovante").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.ContaCorrenteCodigo).HasColumnName("fin10_conta").HasMaxLength(25).IsOptional();
            Property(x => x.ContaCorrenteId).HasColumnName("fin07_id").IsOptional();
            Property(x => x.ContaCorrenteCustodiaId).HasColumnName("fin07_custodiaid").IsOptional();
            Property(x => x.ContaCorrenteIdGrupo).HasColumnName("fin07_grupoid").IsOptional();
            Property(x => x.CMC7).HasColumnName("fin10_cmc7").HasMaxLength(40).IsOptional();
            Property(x => x.DataCancelamento).HasColumnName("fin10_datacancelamento").IsOptional();
            Property(x => x.DataConciliacao).HasColumnName("fin10_dataconciliacao").IsOptional();
            Property(x => x.DataHoraServidor).HasColumnName("fin10_datahoraservidor").IsOptional();
            Property(x => x.DataVencimento).HasColumnName("fin10_datavencimento").IsOptional();
            Property(x => x.DependenteId).HasColumnName("ent05_id").IsOptional();
            Property(x => x.DiasFactory).HasColumnName("fin10_diasfactory").IsOptional();
            // Required, at most 3 characters, and the foreign key of the only HasRequired
            // relationship below, so every row must reference a DocumentoFinanceiro.
            Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsRequired();
            Property(x => x.DtkId).HasColumnName("fin10_dtkid").HasMaxLength(100).IsOptional();
            Property(x => x.EmitenteCodigo).HasColumnName("fin10_emitentecodigo").HasMaxLength(18).IsOptional();
            Property(x => x.EmitenteNome).HasColumnName("fin10_emitentenome").HasMaxLength(60).IsOptional();
            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsOptional();
            Property(x => x.EntidadeCobradorId).HasColumnName("ent01_cobradorid").IsOptional();
            Property(x => x.EntidadeNominalId).HasColumnName("ent10_id").IsOptional();
            Property(x => x.FactoryConsolidado).HasColumnName("fin10_factoryconsolidado").IsRequired();
            Property(x => x.FactoryId).HasColumnName("ent01_factoryid").IsOptional();
            Property(x => x.Historico).HasColumnName("fin10_historico").HasColumnType("varchar(max)").IsOptional();
            // HasTotalPrecision comes from FenteDex.EFLibrary.Extensions, and its argument is
            // passed exactly as written. Monetary columns below use the same call.
            Property(x => x.JuroMora).HasColumnName("fin10_jurosmora").HasTotalPrecision(2).IsOptional();
            Property(x => x.JustificativaCancelamento).HasColumnName("fin10_justificativacancelamento").HasMaxLength(200).IsOptional();
            Property(x => x.Multa).HasColumnName("fin10_multa").HasTotalPrecision(2).IsOptional();
            Property(x => x.NSU).HasColumnName("fin10_nsu").HasMaxLength(60).IsOptional();
            Property(x => x.NSUCancelamento).HasColumnName("fin10_nsucancelamento").HasMaxLength(60).IsOptional();
            Property(x => x.Numero).HasColumnName("fin10_numero").HasMaxLength(20).IsOptional();
            Property(x => x.NumeroParcela).HasColumnName("fin10_numeroparcela").IsRequired();
            Property(x => x.RedeTefId).HasColumnName("aux13_id").IsOptional();
            Property(x => x.SaldoAtual).HasColumnName("fin10_saldoatual").HasTotalPrecision(2).IsOptional();
            // Taxa and TaxaFactory use HasPercentualPrecision instead of HasTotalPrecision, so
            // their precision is set apart from the monetary columns.
            Property(x => x.Taxa).HasColumnName("fin10_taxa").HasPercentualPrecision().IsOptional();
            Property(x => x.TaxaFactory).HasColumnName("fin10_taxafactory").HasPercentualPrecision().IsOptional();
            Property(x => x.TEFControle).HasColumnName("fin10_tefcontrole").HasMaxLength(15).IsOptional();
            Property(x => x.Tipo).HasColumnName("fin10_tipo").HasMaxLength(2).IsOptional();
            Property(x => x.TipoJurosFactory).HasColumnName("fin10_tipojurosfactory").HasMaxLength(1).IsOptional();
            Property(x => x.RemessaFactory).HasColumnName("fin10_remessafactory").HasMaxLength(18).IsOptional();
            Property(x => x.UsuarioConciliacaoId).HasColumnName("seg02_usuarioconciliacaoid").IsOptional();
            Property(x => x.ValorAD).HasColumnName("fin10_valorad").HasTotalPrecision(2).IsOptional();
            Property(x => x.ValorFactory).HasColumnName("fin10_valorfactory").HasTotalPrecision(2).IsOptional();
            // VendaOffLine, FactoryConsolidado and NumeroParcela are marked required, so their
            // columns are created NOT NULL.
            Property(x => x.VendaOffLine).HasColumnName("fin10_vendaoffline").IsRequired();

            // Every relationship calls WithMany() with no inverse navigation except TipoCartao, so
            // only that principal exposes its fin10 rows as a collection.
            HasOptional(x => x.AlineaDevolucaoCheques).WithMany().HasForeignKey(x => x.AlineaDevolucaoChequeId).WillCascadeOnDelete(false);
            HasOptional(x => x.Caixa).WithMany().HasForeignKey(x => x.CaixaId).WillCascadeOnDelete(false);
            HasOptional(x => x.Cartao).WithMany().HasForeignKey(x => x.CartaoId).WillCascadeOnDelete(false);
            HasOptional(x => x.ContaCorrente).WithMany().HasForeignKey(x => x.ContaCorrenteId).WillCascadeOnDelete(false);
            HasOptional(x => x.ContaCorrenteCustodia).WithMany().HasForeignKey(x => x.ContaCorrenteCustodiaId).WillCascadeOnDelete(false);
            HasOptional(x => x.Dependente).WithMany().HasForeignKey(x => x.DependenteId).WillCascadeOnDelete(false);
            HasOptional(x => x.Entidade).WithMany().HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            HasOptional(x => x.EntidadeCobrador).WithMany().HasForeignKey(x => x.EntidadeCobradorId).WillCascadeOnDelete(false);
            HasOptional(x => x.EntidadeNominal).WithMany().HasForeignKey(x => x.EntidadeNominalId).WillCascadeOnDelete(false);
            HasOptional(x => x.Factory).WithMany().HasForeignKey(x => x.FactoryId).WillCascadeOnDelete(false);
            // The only required relationship: it agrees with IsRequired on DocumentoFinanceiroId,
            // and the aux10_id column cannot be null.
            HasRequired(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId).WillCascadeOnDelete(false);
            // The foreign key here is the string property CartaoTipo, mapped to tip16_id, not an
            // *Id property. The inverse collection FinanceiroDocumentosInfo lives on TipoCartao's
            // type.
            HasOptional(x => x.TipoCartao).WithMany(y => y.FinanceiroDocumentosInfo).HasForeignKey(x => x.CartaoTipo).WillCascadeOnDelete(false);
            HasOptional(x => x.UsuarioConciliacao).WithMany().HasForeignKey(x => x.UsuarioConciliacaoId).WillCascadeOnDelete(false);
            HasOptional(x => x.RedeTEF).WithMany().HasForeignKey(x => x.RedeTefId).WillCascadeOnDelete(false);

        }
    }
}
