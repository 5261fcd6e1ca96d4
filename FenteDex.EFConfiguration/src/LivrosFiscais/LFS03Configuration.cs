/*
 * Maps the closing stock of each tank of an LMC onto table lfs03_lmcestoquedefechamento. It
 * mirrors the opening-stock mapping but fills the LMCEstoqueFechamento collection.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS03Configuration : EntityTypeConfiguration<LMCEstoqueFechamento>
    {
        public LFS03Configuration()
        {
            ToTable("lfs03_lmcestoquedefechamento");

            // As with opening stock, only one row per tank per LMC is allowed.
            HasKey(x => new { x.LMCId, x.Tanque });

            // Regua has no column, so it is kept only in memory.
            Ignore(x => x.Regua);

            Property(x => x.LMCId)
                .HasColumnName("lfs01_id")
                .IsRequired();
            Property(x => x.Tanque)
                .HasColumnName("lfs03_tanque")
                .HasMaxLength(2)
                .IsRequired();
            Property(x => x.Estoque)
                .HasColumnName("lfs03_estoque")
                .HasTotalPrecision().IsRequired();

            // Cascade delete removes the closing-stock rows together with their LMC row.
            HasRequired(x => x.LMC)
                .WithMany(x => x.LMCEstoqueFechamento)
                .HasForeignKey(x => x.LMCId)
                .WillCascadeOnDelete(true);
        }
    }
}
