/*
 * Maps PlanoDeContaSaldo, a record of opening and closing credit and debit balances and totals
 * kept per account, date and company, to the fin27_planodecontas-saldos table. Those three values
 * together identify a row, and each row belongs to a PlanoDeConta and appears in that account's
 * Saldos collection. The reconciliation time, the reconciling user and a note are optional
 * columns.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN27Configuration : EntityTypeConfiguration<PlanoDeContaSaldo>
    {
        public FIN27Configuration()
        {
            ToTable("fin27_planodecontas-saldos");

            // With this composite key there is one row per account, date and company, so saving a
            // second balance for the same three values fails.
            HasKey(x => new { x.ContaId, x.Data, x.EmpresaId });
            HasIndex(x => new { x.ContaId, x.Data, x.EmpresaId }).IsUnique();

            Ignore(x => x.ContaDescricao);

            Property(x => x.ContaId).HasColumnName("fin01_id").IsRequired();
            Property(x => x.Data).HasColumnName("fin27_data").IsRequired();
            // DatabaseGeneratedOption.None means the database never generates the company id; as
            // part of the key, it must be supplied by the caller.
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.DashStamp).HasColumnName("fin27_dashstamp").HasMaxLength(Length.DashStamp).IsOptional();
            Property(x => x.DataConciliacao).HasColumnName("fin27_datahoraconciliacao").IsOptional();
            Property(x => x.Observacao).HasColumnName("fin27_observacao").HasMaxLength(500).IsOptional();
            Property(x => x.SaldoFinalCredito).HasColumnName("fin27_saldofinalcredito").HasTotalPrecision(2).IsRequired();
            Property(x => x.SaldoFinalDebito).HasColumnName("fin27_saldofinaldebito").HasTotalPrecision(2).IsRequired();
            Property(x => x.SaldoInicialCredito).HasColumnName("fin27_saldoinicialcredito").HasTotalPrecision(2).IsRequired();
            Property(x => x.SaldoInicialDebito).HasColumnName("fin27_saldoinicialdebito").HasTotalPrecision(2).IsRequired();
            Property(x => x.TotalCredito).HasColumnName("fin27_totalcredito").HasTotalPrecision(2).IsRequired();
            Property(x => x.TotalDebito).HasColumnName("fin27_totaldebito").HasTotalPrecision(2).IsRequired();
            Property(x => x.UsuarioIdConciliacao).HasColumnName("seg02_id_conciliacao").IsOptional();

            // With cascade on, deleting an account also deletes all of its balance rows.
            HasRequired(x => x.PlanoDeConta).WithMany(x => x.Saldos).HasForeignKey(x => x.ContaId).WillCascadeOnDelete(true);
        }
    }
}
