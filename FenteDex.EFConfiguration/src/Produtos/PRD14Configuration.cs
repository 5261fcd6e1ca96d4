/*
 * Maps the ExcessaoFiscal entity to the prd14_excessoesfiscais table with Entity Framework's
 * fluent API, setting column names, lengths, a six-part key and four required lookups.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Produtos
{
    public class PRD14Configuration : EntityTypeConfiguration<ExcessaoFiscal>
    {
        public PRD14Configuration()
        {
            ToTable("prd14_excessoesfiscais");

            // The key spans state, client type, rule id and value, and field id and value, so each
            // combination has at most one row; ExcessaoId and ExcessaoValor sit outside the key
            // and are the data stored for it.
            HasKey(x => new { x.EstadoId, x.TipoCliente, x.RegraId, x.RegraValor, x.CampoId, x.CampoValor });
            Property(x => x.EstadoId)
                .HasColumnName("aux01_id")
                .IsRequired();
            Property(x => x.TipoCliente)
                .HasColumnName("prd14_tipocliente")
                .HasMaxLength(1)
                .IsRequired();
            Property(x => x.RegraId)
                .HasColumnName("tip13_regraid")
                .IsRequired();
            // The rule, field and exception values are all stored as text of up to 20 characters.
            Property(x => x.RegraValor)
                .HasColumnName("prd14_regravalor")
                .HasMaxLength(20)
                .IsRequired();
            Property(x => x.CampoId)
                .HasColumnName("tip13_campoid")
                .IsRequired();
            Property(x => x.CampoValor)
                .HasColumnName("prd14_campovalor")
                .HasMaxLength(20)
                .IsRequired();
            Property(x => x.ExcessaoId)
                .HasColumnName("tip13_excessaoid")
                .IsRequired();
            Property(x => x.ExcessaoValor)
                .HasColumnName("prd14_excessaovalor")
                .HasMaxLength(20)
                .IsRequired();
            // Each relation is required and has no inverse collection; with cascade delete off,
            // deleting a referenced row fails while exception rows still point to it.
            HasRequired(x => x.Estado).WithMany().HasForeignKey(x => x.EstadoId).WillCascadeOnDelete(false);
            HasRequired(x => x.TPExcessaoFiscalCampo).WithMany().HasForeignKey(x => x.CampoId).WillCascadeOnDelete(false);
            HasRequired(x => x.TPExcessaoFiscalExcessao).WithMany().HasForeignKey(x => x.ExcessaoId).WillCascadeOnDelete(false);
            HasRequired(x => x.TPExcessaoFiscalRegra).WithMany().HasForeignKey(x => x.RegraId).WillCascadeOnDelete(false);
        }
    }
}
