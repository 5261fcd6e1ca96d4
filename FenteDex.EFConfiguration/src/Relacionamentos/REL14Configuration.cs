/*
 * Maps association rules of a Brinde to table rel14_prd11xassociacoes, with one row per Brinde for
 * each distinct Tipo and TipoId pair. Besides the key, each row carries optional threshold,
 * quantity type, denial and rate values.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using System.Data.Entity.ModelConfiguration;
    using FenteDex.BaseModels.Relacionamentos;
    using FenteDex.EFLibrary.Extensions;

    public class REL14Configuration : EntityTypeConfiguration<REL14_PRD11XAssociacoes>
    {
        public REL14Configuration()
        {
            ToTable("rel14_prd11xassociacoes");

            this.HasKey(x => new
            {
                x.BrindeId,
                x.Tipo,
                x.TipoId
            });

            Property(x => x.BrindeId).HasColumnName("prd11_brindeid").IsRequired();
            Property(x => x.Tipo).HasColumnName("rel14_tipo").IsRequired();
            Property(x => x.TipoId).HasColumnName("rel14_tipoId").IsRequired();
            // AcimaDe and Taxa take their column precision from the HasUnitPrecision and
            // HasPercentualPrecision extension methods, and not from an explicit HasPrecision
            // call.
            Property(x => x.AcimaDe).HasColumnName("rel14_acimade").HasUnitPrecision().IsOptional();
            Property(x => x.TipoQtde).HasColumnName("rel14_tipoquantidade").IsOptional();
            Property(x => x.Negado).HasColumnName("rel14_negado").IsOptional();
            Property(x => x.Taxa).HasColumnName("rel14_taxa").HasPercentualPrecision().IsOptional();

            // No cascade is set, so a Brinde that still has association rows cannot be deleted.
            this.HasRequired(x => x.Brinde)
                        .WithMany(j => j.Associacoes)
                        .HasForeignKey(x => x.BrindeId)
                        .WillCascadeOnDelete(false);
        }
    }
}
