/*
 * Maps the MovimentacaoPC entity onto the fin14_movimentacoespc table with the Entity Framework 6
 * fluent API. Each constructor call adds a rule to the model, so these settings take effect only
 * once an instance is added to a DbModelBuilder's configurations. The property calls set column
 * names, lengths and nullability. The relationship calls then bind four navigation properties to
 * the scalar key columns mapped above them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN14Configuration : EntityTypeConfiguration<MovimentacaoPC>
    {
        public FIN14Configuration()
        {
            ToTable("fin14_movimentacoespc");
            // No HasKey call is made, so EF's convention takes Id as the key, and this index adds
            // a unique constraint on that same column.
            HasIndex(x => new { x.Id }).IsUnique();
            // Ignored properties get no column: EF neither loads nor saves them, so their values
            // exist only in memory.
            Ignore(x => x.DocumentoFinanceiroId);
            Ignore(x => x.RegistroId);

            Property(x => x.Id).HasColumnName("fin14_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Anterior).HasColumnName("fin14_anterior").IsRequired();
            Property(x => x.DashStamp).HasColumnName("fin14_dashstamp").HasMaxLength(Length.DashStamp).IsOptional();
            Property(x => x.DataHoraMovimento).HasColumnName("fin14_datahoramovimento").IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.Historico).HasColumnName("fin14_historico").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.Observacao).HasColumnName("fin14_observacao").HasMaxLength(500).IsOptional();
            // Origem holds up to 7 characters and also serves as the foreign key to Transacao
            // below, so every stored value must exist as a Transacao key.
            Property(x => x.Origem).HasColumnName("sis06_id").HasMaxLength(7).IsRequired();
            Property(x => x.OrigemId).HasColumnName("fin14_origemid").HasMaxLength(68).IsOptional();
            Property(x => x.Partida).HasColumnName("fin14_partida").IsRequired();
            Property(x => x.PlanoDeContasId).HasColumnName("fin01_id").HasMaxLength(12).IsRequired();
            Property(x => x.Tipo).HasColumnName("fin14_tipo").HasMaxLength(1).IsRequired();
            Property(x => x.TipoPlanoContaId).HasColumnName("tip14_id").IsOptional();
            Property(x => x.Valor).HasColumnName("fin14_valor").HasTotalPrecision(2).IsRequired();

            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId);
            HasRequired(x => x.PlanoDeConta).WithMany().HasForeignKey(x => x.PlanoDeContasId);
            HasRequired(x => x.Transacao).WithMany().HasForeignKey(x => x.Origem);
            // Only TipoPlanoConta is optional, which matches the nullable tip14_id column.
            // WithMany() with no argument means the principal types expose no collection back to
            // these rows.
            HasOptional(x => x.TipoPlanoConta).WithMany().HasForeignKey(x => x.TipoPlanoContaId);
        }
    }
}
