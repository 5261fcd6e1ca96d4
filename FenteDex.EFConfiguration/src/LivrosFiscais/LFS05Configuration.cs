/*
 * Maps the per-nozzle readings of an LMC onto table lfs05_lmcleituras and fills the LMC's
 * LMCLeituras collection. These rows are deleted by cascade along with the LMC. Each row ties a
 * Bico to a Bomba and a Tanque and carries Abertura, Fechamento, Afericao, Ajuste and the sold
 * totals.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS05Configuration : EntityTypeConfiguration<LMCLeituras>
    {
        public LFS05Configuration()
        {
            ToTable("lfs05_lmcleituras");
            // One reading row is allowed per nozzle per LMC, so a second row with the same Bico
            // under one LMC breaks the key.
            HasKey(x => new { x.LMCId, x.Bico });
            // TotalLitragemNegativa gets no column and exists only in memory.
            Ignore(x => x.TotalLitragemNegativa);

            Property(x => x.LMCId)
                .HasColumnName("lfs01_id")
                .IsRequired();
            Property(x => x.Bico)
                .HasColumnName("lfs05_bico")
                .HasMaxLength(3)
                .IsRequired();
            Property(x => x.Abertura)
                .HasColumnName("lfs05_abertura")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.Afericao)
                .HasColumnName("lfs05_afericao")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.Ajuste)
                .HasColumnName("lfs05_ajuste")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.Bomba)
                .HasColumnName("lfs05_bomba")
                .HasMaxLength(3)
                .IsRequired();
            Property(x => x.Fechamento)
                .HasColumnName("lfs05_fechamento")
                .HasTotalPrecision()
                .IsRequired();
            // Filtro has no IsRequired and no length, so it takes Entity Framework's default for
            // its type and may be null where the type allows it.
            Property(x => x.Filtro)
                .HasColumnName("lfs05_filtro");
            Property(x => x.Tanque)
                .HasColumnName("lfs05_tanque")
                .HasMaxLength(2)
                .IsRequired();
            Property(x => x.TotalVendido)
                .HasColumnName("lfs05_totalvendido")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.VolumeVendido)
                .HasColumnName("lfs05_volumevendido")
                .HasTotalPrecision()
                .IsRequired();
            // VPL uses HasUnitPrecision instead of HasTotalPrecision, so its precision can differ
            // from the other numeric columns of this table.
            Property(x => x.VPL)
                .HasColumnName("lfs05_vpl")
                .HasUnitPrecision()
                .IsRequired();

            HasRequired(x => x.LMC)
                .WithMany(x => x.LMCLeituras)
                .HasForeignKey(x => x.LMCId)
                .WillCascadeOnDelete(true);
        }
    }
}
