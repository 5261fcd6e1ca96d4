/*
 * Maps the join between CartaoIdentFid and ProdutoValorPersonalizado onto rel25_cmb03xprd13, with
 * one row per pair and collections on both sides.
 */
using FenteDex.BaseModels.Relacionamentos;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL25Configuration : EntityTypeConfiguration<REL25_CMB03xPRD13>
    {
        public REL25Configuration()
        {
            ToTable("rel25_cmb03xprd13");
            HasKey(x => new { x.CartaoIdentFidId, x.ValorPersonalizadoId });

            Property(x => x.CartaoIdentFidId)
                .HasColumnName("cmb03_id")
                .IsRequired();

            Property(x => x.ValorPersonalizadoId)
                .HasColumnName("prd13_id")
                .IsRequired();

            HasRequired(x => x.CartaoIdentFid)
                .WithMany(x => x.ProdutosValoresPersonalizados)
                .HasForeignKey(x => x.CartaoIdentFidId)
                .WillCascadeOnDelete(true);

            // Both relationships cascade. Deleting either a CartaoIdentFid or a
            // ProdutoValorPersonalizado removes its join rows here instead of being blocked by
            // them.
            HasRequired(x => x.ProdutoValorPersonalizado)
                .WithMany(x => x.CartoesIdentFid)
                .HasForeignKey(x => x.ValorPersonalizadoId)
                .WillCascadeOnDelete(true);
        }
    }
}
