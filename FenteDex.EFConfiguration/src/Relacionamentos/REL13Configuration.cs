/*
 * Maps per-company settings of a Brinde to table rel13_prd11xent01, with a database-generated key
 * and required foreign keys to the Brinde and the Empresa. Every scalar column is required, so
 * each insert must supply every flag and value. Neither relationship cascades, so a Brinde or an
 * Empresa cannot be deleted while settings rows reference it.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using System.Data.Entity.ModelConfiguration;
    using FenteDex.BaseModels.Produtos;
    using System.ComponentModel.DataAnnotations.Schema;

    public class REL13Configuration : EntityTypeConfiguration<REL13_PRD11XENT01>
    {
        public REL13Configuration()
        {
            ToTable("rel13_prd11xent01");

            // The key is the single Id column, so EmpresaId and BrindeId are plain foreign keys
            // and not part of the key.
            this.HasKey(x => x.Id);

            this.HasIndex(x => new
            {
                x.Id,
                x.EmpresaId,
                x.BrindeId

            }).IsUnique();

            // With Identity, the database assigns the value on insert and EF reads it back into
            // the entity after SaveChanges.
            Property(x => x.Id)
                .HasColumnName("rel13_Id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Property(x => x.BrindeId)
                .HasColumnName("prd11_brindeid")
                .IsRequired();

            Property(x => x.Desativado).HasColumnName("rel13_desativado").IsRequired();
            Property(x => x.PermiteDistribuicaoAvulsa).HasColumnName("rel13_permitedistribuicaoavulsa").IsRequired();
            Property(x => x.TipoBonificacao).HasColumnName("rel13_tipobonificacao").IsRequired();
            Property(x => x.Valor).HasColumnName("rel13_valor").IsRequired();
            Property(x => x.PermitirUtilizarValidade).HasColumnName("rel13_permitirutilizarvalidade").IsRequired();
            Property(x => x.ValidadeEmDias).HasColumnName("rel13_validadeemdias").IsRequired();
            Property(x => x.DistribuicaoPorMultiplo).HasColumnName("rel13_distribuicaopormultiplo").IsRequired();
            Property(x => x.GeraFinanceiro).HasColumnName("rel13_gerafinanceiro").IsRequired();
            Property(x => x.SomenteCliente).HasColumnName("rel13_somentecliente").IsRequired();

            // Rows can be reached from the Brinde through its ParametrosBrinde collection, but the
            // Empresa side has no collection.
            this.HasRequired(x => x.Brinde)
                        .WithMany(j => j.ParametrosBrinde)
                        .HasForeignKey(x => x.BrindeId)
                        .WillCascadeOnDelete(false);

            this.HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);
        }
    }
}
