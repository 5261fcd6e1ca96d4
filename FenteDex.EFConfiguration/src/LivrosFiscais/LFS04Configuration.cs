/*
 * Maps the volumes received for an LMC onto table lfs04_lmcvolumerecebido, one row per received
 * entry, and fills the LMC's LMCVolumeRecebido collection.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS04Configuration : EntityTypeConfiguration<LMCVolumeRecebido>
    {
        public LFS04Configuration()
        {
            ToTable("lfs04_lmcvolumerecebido");

            // Unlike the opening and closing stock tables, the key is a separate identity Id. This
            // lets the same tank have several received entries under one LMC.
            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("lfs04_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)
                .IsRequired();
            // LMCId is marked as not generated because it holds the parent's lfs01_id, which is
            // set through the relationship below.
            Property(x => x.LMCId)
                .HasColumnName("lfs01_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .IsRequired();
            Property(x => x.NumeroNF)
                .HasColumnName("lfs04_numeronf")
                .IsRequired();
            Property(x => x.Tanque)
                .HasColumnName("lfs04_tanque")
                .HasMaxLength(2)
                .IsRequired();
            Property(x => x.VolumeRecebido)
                .HasColumnName("lfs04_volumerecebido")
                .HasTotalPrecision()
                .IsRequired();

            // Deleting the LMC row deletes all of its received-volume rows.
            HasRequired(x => x.LMC)
                .WithMany(x => x.LMCVolumeRecebido)
                .HasForeignKey(x => x.LMCId)
                .WillCascadeOnDelete(true);
        }
    }
}
