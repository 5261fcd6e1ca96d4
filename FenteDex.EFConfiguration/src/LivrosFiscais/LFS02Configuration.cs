/*
 * Maps the opening stock of each tank of an LMC onto table lfs02_lmcestoquedeabertura and fills
 * the LMC's LMCEstoqueAbertura collection.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS02Configuration : EntityTypeConfiguration<LMCEstoqueAbertura>
    {
        public LFS02Configuration()
        {
            ToTable("lfs02_lmcestoquedeabertura");

            // The composite key allows one row per tank per LMC, so adding the same Tanque twice
            // to one LMC breaks the key. Because Tanque is part of the key, it is required even
            // without IsRequired.
            HasKey(x => new { x.LMCId, x.Tanque });

            Property(x => x.LMCId)
                .HasColumnName("lfs01_id")
                .IsRequired();
            Property(x => x.Tanque)
                .HasColumnName("lfs02_tanque")
                .HasMaxLength(2);
            Property(x => x.Estoque)
                .HasColumnName("lfs02_estoque")
                .HasTotalPrecision().IsRequired();

            // Cascade delete removes these rows when their LMC row is deleted.
            HasRequired(x => x.LMC)
                .WithMany(x => x.LMCEstoqueAbertura)
                .HasForeignKey(x => x.LMCId)
                .WillCascadeOnDelete(true);
        }

    }
}
