/*
 * Maps a many-to-many join between CFOP and transaction records to table rel32_sis06xaux03,
 * carrying three required flags for each pair.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL32Configuration : EntityTypeConfiguration<REL32_SIS06XAUX03>
    {
        public REL32Configuration()
        {
            ToTable("rel32_sis06xaux03");

            // There is one row per CFOP and transaction pair, so the same pair cannot be linked
            // twice.
            HasKey(x => new { x.CfopId, x.TransacaoId });

            Property(x => x.CfopId).HasColumnName("aux03_id")
                                 .HasMaxLength(4)
                                 .IsRequired();

            Property(x => x.TransacaoId).HasColumnName("sis06_id")
                                     .HasMaxLength(7)
                                     .IsRequired();

            Property(x => x.GeraCusto).HasColumnName("rel32_geracusto")
                                        .IsRequired();

            Property(x => x.GeraEstoque).HasColumnName("rel32_geraestoque")
                                        .IsRequired();

            Property(x => x.GeraFinanceiro).HasColumnName("rel32_gerafinanceiro")
                                           .IsRequired();

            // Both sides expose collections (Transacoes and Cfops) and cascade delete is on, so
            // deleting a CFOP or a transaction also removes its rows in this table.
            HasRequired(x => x.Cfop).WithMany(x => x.Transacoes)
                       .HasForeignKey(x => x.CfopId)
                       .WillCascadeOnDelete(true);

            HasRequired(x => x.Transacao).WithMany(x => x.Cfops)
                       .HasForeignKey(x => x.TransacaoId)
                       .WillCascadeOnDelete(true);
        }
    }
}
