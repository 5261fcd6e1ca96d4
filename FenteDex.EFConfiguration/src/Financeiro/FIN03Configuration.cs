/*
 * Maps the TituloFinanceiro entity to the fin03_titulos table for Entity Framework 6: table, key,
 * indexes, column names, sizes and nullability, and foreign-key relationships. Everything is
 * declared in the constructor, and EF applies it when the configuration is added to a model
 * builder. Each mapped property is tied to one named column. Properties marked ignored stay in
 * memory only. Nothing here runs per query; the result is fixed model metadata.
 */
namespace FenteDex.EFConfiguration.Financeiro
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using FenteDex.BaseModels.Financeiro;

    public class FIN03Configuration : EntityTypeConfiguration<TituloFinanceiro>
    {
        public FIN03Configuration()
        {
            this.ToTable("fin03_titulos");

            // Id is the sole primary key; combined with the identity option below, EF omits it on
            // insert and reads back the value the database assigns.
            this.HasKey(x => x.Id);

            // Composite index led by ValorSaldo, so it only helps lookups that filter on the saldo
            // first, optionally narrowed by DocumentoFinanceiroInfoId; column order here is the
            // index key order.
            this.HasIndex(x => new { x.ValorSaldo, x.DocumentoFinanceiroInfoId });
            // Index key order is EmpresaId, ProcessamentoEmAndamento, RemovidoCaixa,
            // DataLancamento, Valor, so a query must constrain the leading columns in that order
            // to seek on it; filtering only by DataLancamento cannot seek this index.
            this.HasIndex(x => new { x.EmpresaId, x.ProcessamentoEmAndamento, x.RemovidoCaixa, x.DataLancamento, x.Valor });
            // Ignored properties get no column, are never loaded from or saved to the table, and
            // cannot appear in LINQ-to-Entities queries.
            this.Ignore(x => x.Acao);
            this.Ignore(x => x.BoletoBeneficiario);
            this.Ignore(x => x.BoletoConta);
            this.Ignore(x => x.BoletoPagador);
            this.Ignore(x => x.ContaCorrenteCodigo);
            this.Ignore(x => x.ContaCorrenteDescricao);
            this.Ignore(x => x.ContaCorrenteCheque);
            this.Ignore(x => x.ContaCorrenteId);
            this.Ignore(x => x.Negociacao);
            this.Ignore(x => x.OperadorId);
            this.Ignore(x => x.TipoBaixa);

            this.Property(x => x.Id).HasColumnName("fin03_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            this.Property(x => x.CodigoDeBarras).HasColumnName("fin03_codigodebarras").HasMaxLength(44).IsOptional();
            this.Property(x => x.DashStamp).HasColumnName("fin03_dashstamp").HasMaxLength(Length.DashStamp).IsOptional();
            this.Property(x => x.DataCobranca).HasColumnName("fin03_datacobranca").IsOptional();
            this.Property(x => x.DataConciliacao).HasColumnName("fin03_dataconciliacao").IsOptional();
            this.Property(x => x.DataCustodia).HasColumnName("fin03_datacustodia").IsOptional();
            this.Property(x => x.DataDevolvido).HasColumnName("fin03_datadevolvido").IsOptional();
            this.Property(x => x.DataFactory).HasColumnName("fin03_datafactory").IsOptional();
            this.Property(x => x.DataLancamento).HasColumnName("fin03_datalancamento").IsRequired();
            this.Property(x => x.DataPagamento).HasColumnName("fin03_datapagamento").IsOptional();
            this.Property(x => x.DataVencimento).HasColumnName("fin03_datavencimento").IsRequired();
            this.Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();
            this.Property(x => x.DocumentoFiscalId).HasColumnName("dfe01_id").IsOptional();
            this.Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            this.Property(x => x.EntidadeId).HasColumnName("ent01_entidadeid").IsOptional();
            this.Property(x => x.EntidadeNominalId).HasColumnName("ent10_id").IsOptional();
            this.Property(x => x.Historico).HasColumnName("fin03_historico").HasMaxLength(1000).IsOptional();
            this.Property(x => x.LinhaDigitavel).HasColumnName("fin03_linhadigitavel").HasMaxLength(47).IsOptional();
            this.Property(x => x.Numero).HasColumnName("fin03_numero").HasMaxLength(30).IsRequired();
            this.Property(s => s.Origem).HasColumnName("sis06_id").HasMaxLength(7).IsRequired();
            // Stored as non-Unicode varchar(max) with no length limit, unlike the other text
            // columns that set HasMaxLength.
            this.Property(s => s.OrigemId).HasColumnName("fin03_origemid").HasColumnType("varchar(max)").IsOptional();
            this.Property(s => s.PlanoDeContaId).HasColumnName("fin01_id").HasMaxLength(12).IsOptional();
            this.Property(x => x.ProcessamentoEmAndamento).HasColumnName("fin03_processamentoemandamento").IsRequired();
            this.Property(x => x.RemessaId).HasColumnName("fin26_id").IsOptional();
            // The DefaultValue annotation is model metadata carried into migrations; it does not
            // set the property on new entities, and because the column is required EF still sends
            // the property's current value on every insert.
            this.Property(x => x.RemovidoCaixa).HasColumnName("fin03_removidocaixa").HasColumnAnnotation("DefaultValue", 0).IsRequired();
            this.Property(x => x.Situacao).HasColumnName("fin03_situacao").HasMaxLength(1).IsRequired();
            this.Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsRequired();
            this.Property(x => x.TipoOperacao).HasColumnName("fin03_tipooperacao").HasMaxLength(3).IsRequired();
            this.Property(x => x.UsuarioId).HasColumnName("seg02_id").IsRequired();
            this.Property(x => x.UsuarioConciliacaoId).HasColumnName("seg02_conciliacaoid").IsOptional();
            // Precision 13 with scale 2 allows 11 digits before the decimal point, so the largest
            // storable amount is 99999999999.99; the same limit applies to ValorLiquido and
            // ValorSaldo.
            this.Property(p => p.Valor).HasColumnName("fin03_valor").HasPrecision(13, 2);
            this.Property(p => p.ValorLiquido).HasColumnName("fin03_valorliquido").HasPrecision(13, 2);
            this.Property(p => p.ValorSaldo).HasColumnName("fin03_valorsaldo").HasPrecision(13, 2);
            this.Property(p => p.Verificado).HasColumnName("fin03_verificado");

            // Cascade is off, so deleting a referenced DocumentoFinanceiro while titles still
            // point at it is rejected by the foreign key instead of deleting those titles.
            this.HasRequired(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Entidade).WithMany().HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Nominal).WithMany().HasForeignKey(x => x.EntidadeNominalId).WillCascadeOnDelete(false);
            // This relationship cascades, so deleting a DocumentoFinanceiroInfo row also deletes
            // every title whose fin10_id references it.
            this.HasOptional(x => x.DocumentoFinanceiroInfo).WithMany().HasForeignKey(x => x.DocumentoFinanceiroInfoId).WillCascadeOnDelete(true);
            // Unlike the others, this relationship names the inverse collection, so
            // PlanoDeConta.TitulosFinanceiros lists the titles whose fin01_id matches the account.
            this.HasOptional(x => x.PlanoDeConta).WithMany(x => x.TitulosFinanceiros).HasForeignKey(x => x.PlanoDeContaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Remessa).WithMany().HasForeignKey(x => x.RemessaId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.UsuarioConciliacao).WithMany().HasForeignKey(x => x.UsuarioConciliacaoId).WillCascadeOnDelete(false);
            // The required Transacao is keyed by the string Origem, stored as sis06_id with at
            // most 7 characters, so every title must carry a value that exists in the referenced
            // table.
            this.HasRequired(x => x.Transacao).WithMany().HasForeignKey(x => x.Origem).WillCascadeOnDelete(false);
        }
    }
}
