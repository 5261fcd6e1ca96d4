/*
 * Maps PendenciaConciliacaoCartao to table fin18_pendenciasconciliacao-cartao. CartaoId is stored
 * in column fin08_cartaoid, but no navigation relationship is declared for it.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN18Configuration : EntityTypeConfiguration<PendenciaConciliacaoCartao>
    {
        public FIN18Configuration()
        {
            // No HasKey call is made, so EF's convention takes the property named Id as the key,
            // and the database generates its fin18_id column as an identity.
            this.ToTable("fin18_pendenciasconciliacao-cartao");

            this.Property(x => x.Id).HasColumnName("fin18_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity).IsRequired();
            this.Property(x => x.Autorizacao).HasColumnName("fin18_autorizacao").HasMaxLength(20).IsRequired();
            this.Property(x => x.CartaoId).HasColumnName("fin08_cartaoid").IsRequired();
            this.Property(x => x.DataMovimento).HasColumnName("fin18_datamovimento").IsRequired();
            // DataVencimento is the only mapped column that may be absent; all the others are
            // required.
            this.Property(x => x.DataVencimento).HasColumnName("fin18_datavencimento").IsOptional();
            this.Property(x => x.NSU).HasColumnName("fin18_nsu").HasMaxLength(20).IsRequired();
            this.Property(x => x.Operadora).HasColumnName("fin18_operadora").HasMaxLength(60).IsRequired();
            this.Property(x => x.Parcela).HasColumnName("fin18_parcela").IsRequired();
            this.Property(x => x.Valor).HasColumnName("fin18_valor").HasTotalPrecision(2).IsRequired();
        }
    }
}
