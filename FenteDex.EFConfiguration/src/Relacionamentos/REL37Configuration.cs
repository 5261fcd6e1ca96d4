/*
 * Maps REL37_ENT01XFIN07, which records a current account shared with a company, to
 * rel37_ent01xfin07. Each row carries a sharing date, a limit, a balance and an optional
 * one-character TipoRateio.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    using EFLibrary.Extensions;

    public class REL37Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL37_ENT01XFIN07>
    {
        public REL37Configuration()
        {
            ToTable("rel37_ent01xfin07");
            // The table holds one row for each pair of company and account.
            HasKey(x => new { x.EmpresaId, x.ContaId });
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.ContaId).HasColumnName("fin07_id").IsRequired();
            Property(x => x.DataCompartilhamento).HasColumnName("rel37_datacompartilhamento").IsRequired();
            // Limite and Saldo use HasTotalPrecision(2) from EFLibrary.Extensions, which sets
            // their precision.
            Property(x => x.Limite).HasColumnName("rel37_valorlimite").HasTotalPrecision(2).IsRequired();
            Property(x => x.Saldo).HasColumnName("rel37_valorsaldo").HasTotalPrecision(2).IsRequired();
            Property(x => x.TipoRateio).HasColumnName("rel37_tiporateio").HasMaxLength(1).IsOptional();
            // Neither the company nor the account cascades deletes into this table.
            HasRequired(x => x.Entidade).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            HasRequired(x => x.ContaCorrente).WithMany(x => x.CompartilhamentoEmpresas).HasForeignKey(x => x.ContaId).WillCascadeOnDelete(false);
        }
    }
}
