/*
 * Maps the link between a payment condition (CondicaoDePagamento, column fin11_id) and a
 * ContaCorrenteParametros record (ParametroId, column fin12_id) to table rel18_fin11xfin12. Each
 * pair may appear only once, and neither side cascades deletes.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>
    ///     REL18 configuration. </summary>
    ///-------------------------------------------------------------------------------------------------
    public class REL18Configuration : EntityTypeConfiguration<REL18_FIN11xFIN12>
    {
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the REL18Configuration class. </summary>
        ///-------------------------------------------------------------------------------------------------
        public REL18Configuration()
        {
            ToTable("rel18_fin11xfin12");

            // The key lists ParametroId first, unlike the property mappings below, and this order
            // sets the column order of the composite key EF builds.
            HasKey(x => new { x.ParametroId, x.CondicaoDePagamentoId });

            // Both ids are foreign-key values with no database generation, so an insert needs them
            // set beforehand.
            Property(x => x.CondicaoDePagamentoId)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .HasColumnName("fin11_id")
                .IsRequired();

            Property(x => x.ParametroId)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .HasColumnName("fin12_id")
                .IsRequired();

            // Neither relation cascades, so a payment condition or parameter record that still has
            // links cannot be deleted until those link rows are removed.
            HasRequired(x => x.CondicaoDePagamento)
                .WithMany(x => x.CondicoesDePagamentos)
                .HasForeignKey(x => x.CondicaoDePagamentoId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.ContaCorrenteParametros)
                .WithMany(x => x.CondicoesDePagamentos)
                .HasForeignKey(x => x.ParametroId)
                .WillCascadeOnDelete(false);
        }
    }
}
