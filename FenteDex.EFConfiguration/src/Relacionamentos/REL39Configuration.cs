/*
 * Maps rows that link a fiscal classification, a DFe model code and a transaction to their inbound
 * and outbound CFOP codes in table rel39_prd04xsis06.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;


namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL39Configuration : EntityTypeConfiguration<REL39_PRD04XSIS06>
    {
        public REL39Configuration()
        {
            ToTable("rel39_prd04xsis06");

            // A single surrogate Id is the key, so the three-column lookup below is indexed but
            // not enforced as unique.
            HasKey(x => new { x.Id });

            HasIndex(x => new { x.ClassificacaoFiscalId, x.ModeloDFe, x.TransacaoId });

            // The description properties have no column, so they are never loaded from the
            // database and cannot appear in LINQ-to-Entities queries.
            Ignore(x => x.CFOPInDescricao);
            Ignore(x => x.CFOPOutDescricao);

            Property(x => x.Id).HasColumnName("rel39_id")
                               .IsRequired();

            Property(x => x.ClassificacaoFiscalId).HasColumnName("prd04_id")
                                                  .IsRequired();

            Property(x => x.ModeloDFe).HasColumnName("rel39_modelodfe")
                                      .HasMaxLength(2)
                                      .IsRequired();

            Property(Property => Property.TransacaoId).HasColumnName("sis06_id")
                                                      .HasMaxLength(10)
                                                      .IsRequired();

            Property(x => x.CFOPIn).HasColumnName("aux03_inid")
                                   .HasMaxLength(4)
                                   .IsRequired();

            // CFOPOut is nullable while CFOPIn is required, and neither is configured as a foreign
            // key.
            Property(x => x.CFOPOut).HasColumnName("aux03_outid")
                                   .HasMaxLength(4)
                                   .IsOptional();

            HasRequired(x => x.ClassificacaoFiscal).WithMany(x => x.Transacoes)
                       .HasForeignKey(x => x.ClassificacaoFiscalId)
                       .WillCascadeOnDelete(true);
        }
    }
}
