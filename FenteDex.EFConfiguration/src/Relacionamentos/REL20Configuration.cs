/*
 * Maps the link between a commission campaign (cad10_id) and a Funcionario (ent01_id) to table
 * rel20_cad10xent01. Through this link, a campaign's employees and an employee's campaigns can
 * both be navigated.
 */
using FenteDex.BaseModels.Cadastros;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>
    ///     REL20 configuration. </summary>
    ///-------------------------------------------------------------------------------------------------
    public class REL20Configuration : EntityTypeConfiguration<REL20_CAD10xENT01>
    {
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the REL20Configuration class. </summary>
        ///-------------------------------------------------------------------------------------------------
        public REL20Configuration()
        {
            ToTable("rel20_cad10xent01");

            // Because the pair is the key, an employee joins a given campaign only once. With a
            // composite key, EF6 does not treat the ids as database-generated by convention.
            HasKey(x => new { x.FuncionarioId, x.CampanhaComissionamentoId });

            Property(x => x.CampanhaComissionamentoId)
                .HasColumnName("cad10_id")
                .IsRequired();

            Property(x => x.FuncionarioId)
                .HasColumnName("ent01_id")
                .IsRequired();

            // Both relations cascade, so deleting either the campaign or the employee deletes the
            // matching link rows.
            HasRequired(x => x.CampanhaComissionamento)
                .WithMany(x => x.CampanhasFuncionarios)
                .HasForeignKey(x => x.CampanhaComissionamentoId)
                .WillCascadeOnDelete();

            HasRequired(x => x.Funcionario)
                .WithMany(x => x.Campanhas)
                .HasForeignKey(x => x.FuncionarioId)
                .WillCascadeOnDelete();
        }
    }
}
