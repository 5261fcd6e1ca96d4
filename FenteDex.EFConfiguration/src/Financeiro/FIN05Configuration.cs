/*
 * Maps the CaixaVenda entity to the fin05_caixas table for Entity Framework 6. Its fin05_id key is
 * the column that FIN04Configuration uses for CaixaId. The constructor sets the key, leaves
 * in-memory properties out, constrains each column and declares the outgoing foreign keys, none of
 * which cascade on delete.
 */
namespace FenteDex.EFConfiguration.Financeiro
{
    using System.ComponentModel.DataAnnotations.Schema;

    using FenteDex.BaseModels.Financeiro;
    using FenteDex.EFLibrary.Extensions;

    public class FIN05Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<CaixaVenda>
    {
        public FIN05Configuration()
        {
            // Table & Column Mappings
            this.ToTable("fin05_caixas");

            this.HasKey(x => new { x.Id });

            // Properties such as IdCaixaAnterior, IdProximoCaixa and DataFechamentoCaixaAnterior
            // are not stored. They stay at their defaults after a query unless other code sets
            // them.
            this.Ignore(x => x.Alterado);
            this.Ignore(x => x.Bloqueado);
            this.Ignore(x => x.DataFechamentoCaixaAnterior);
            this.Ignore(x => x.EmEdicao);
            this.Ignore(x => x.IdCaixaAnterior);
            this.Ignore(x => x.IdProximoCaixa);
            this.Ignore(x => x.Observacoes);
            this.Ignore(x => x.OperadorCodigo);
            this.Ignore(x => x.OperadorNome);
            this.Ignore(x => x.PDVCodigo);
            this.Ignore(x => x.ProdutosData);

            // Column Mappings
            this.Property(x => x.Id).HasColumnName("fin05_id").IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(x => x.DataAbertura).HasColumnName("fin05_datahoraabertura").IsRequired();
            this.Property(x => x.DataConciliacao).HasColumnName("fin05_datahoraconciliacao").IsOptional();
            this.Property(x => x.DataFechamento).HasColumnName("fin05_datahorafechamento").IsOptional();
            this.Property(x => x.DestinoRegistro).HasColumnName("fin05_destinoregistro").IsOptional().HasMaxLength(200);
            // DtkId and DtkStamp are optional, and their database columns are sized to 100 and 40.
            this.Property(x => x.DtkId).HasColumnName("fin05_dtkid").IsOptional().HasMaxLength(100);
            this.Property(x => x.DtkStamp).HasColumnName("fin05_dtkstamp").IsOptional().HasMaxLength(40);
            // DatabaseGeneratedOption.None on these foreign keys means EF sends the value the
            // application set on insert and never expects the database to produce it.
            this.Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsOptional();
            this.Property(x => x.FechamentoCaixaCego).HasColumnName("fin05_fechamentocaixacego").IsRequired();
            this.Property(x => x.OperadorId).HasColumnName("ent01_operadorid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            this.Property(x => x.OrigemRegistro).HasColumnName("fin05_origemregistro").IsOptional().HasMaxLength(200);
            this.Property(x => x.PDVId).HasColumnName("cad05_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsOptional();
            // The four money columns take their precision from HasTotalPrecision, the same helper
            // used for Valor in FIN04Configuration.
            this.Property(x => x.SaldoAbertura).HasColumnName("fin05_saldoabertura").IsRequired().HasTotalPrecision();
            this.Property(x => x.SaldoCaixa).HasColumnName("fin05_saldocaixa").IsRequired().HasTotalPrecision();
            this.Property(x => x.TotalEntradas).HasColumnName("fin05_totalentradas").IsRequired().HasTotalPrecision();
            // TipoAlteracaoCaixa and TipoCaixa hold at most one character, so each stores a
            // single-character code or null.
            this.Property(x => x.TipoAlteracaoCaixa).HasColumnName("fin05_tipoalteracaocaixa").IsOptional().HasMaxLength(1);
            this.Property(x => x.TipoCaixa).HasColumnName("fin05_tipocaixa").IsOptional().HasMaxLength(1);
            this.Property(x => x.TotalSaidas).HasColumnName("fin05_totalsaidas").IsRequired().HasTotalPrecision();
            this.Property(x => x.Turno).HasColumnName("fin05_turno").IsRequired();
            this.Property(x => x.UsuarioIdConciliacao).HasColumnName("seg02_id_conciliacao").IsOptional();
            
            // Relationship Mappings
            this.HasOptional(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Operador).WithMany().HasForeignKey(x => x.OperadorId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.PDV).WithMany().HasForeignKey(x => x.PDVId).WillCascadeOnDelete(false);
            // With cascade off, deleting a referenced company, operator, PDV or conciliation user
            // is rejected while a register row still points at it.
            this.HasOptional(x => x.UsuarioConciliacao).WithMany().HasForeignKey(x => x.UsuarioIdConciliacao).WillCascadeOnDelete(false);
        }
    }
}
