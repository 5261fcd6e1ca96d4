/*
 * Maps the Transacao entity to the sis06_transacoes table, keyed by a single Id of at most seven
 * characters, and sets each column's name, length and nullability in one constructor.
 */
using FenteDex.BaseModels.Sistema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS06Configuration : EntityTypeConfiguration<Transacao>
    {
        public SIS06Configuration()
        {
            ToTable("sis06_transacoes");

            HasKey(x => new { x.Id });

            // HasMaxLength makes Id a string key, and Entity Framework does not generate string
            // keys, so the caller supplies it; an eight-character Id exceeds the column.
            Property(x => x.Id).HasColumnName("sis06_id").HasMaxLength(7).IsRequired();
            Property(x => x.AcaoEstoque).HasColumnName("sis06_acaoestoque").HasMaxLength(1).IsRequired();
            Property(x => x.AfetaFinanceiro).HasColumnName("sis06_afetafinanceiro").IsRequired();
            Property(x => x.AfetaCustoProduto).HasColumnName("sis06_afetacustoproduto").IsRequired();
            Property(x => x.Descricao).HasColumnName("sis06_descricao").HasMaxLength(120).IsRequired();
            Property(x => x.MovimentaPC).HasColumnName("sis06_movimentapc").IsRequired();
            // Origem, TipoLancamentoCaixa and TipoPlanoDeConta are the only optional columns here;
            // every flag and the description must be present.
            Property(x => x.Origem).HasColumnName("sis06_origem").HasMaxLength(5).IsOptional();
            Property(x => x.PermitidanoCaixa).HasColumnName("sis06_permitidanocaixa").IsRequired();
            Property(x => x.TipoLancamentoCaixa).HasColumnName("sis06_tipolancamentocaixa").HasMaxLength(1).IsOptional();
            Property(x => x.TipoPlanoDeConta).HasColumnName("sis06_tipoplanodeconta").HasMaxLength(1).IsOptional();
        }
    }
}
