/*
 * Maps the value rows of a ReguaMedicao to cmb05_reguasmedicaovalores. Each row pairs a reading
 * with a liter amount, both stored with the extension's quantity precision, and belongs to one
 * ReguaMedicao through cmb04_id.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB05Configuration : EntityTypeConfiguration<ReguaMedicaoValores>
    {
        public CMB05Configuration()
        {
            ToTable("cmb05_reguasmedicaovalores");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cmb05_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.ReguaMedicaoId)
                .HasColumnName("cmb04_id")
                .IsRequired();

            // Litros and Leitura share one precision extension, so changing that extension changes
            // both columns.
            Property(x => x.Litros)
                .HasColumnName("cmb05_litros")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.Leitura)
                .HasColumnName("cmb05_leitura")
                .HasQuantityPrecision()
                .IsRequired();

            // Cascade is on, so deleting a ReguaMedicao deletes all its value rows. Its
            // ReguaMedicaoValores collection is the inverse navigation.
            HasRequired(x => x.ReguaMedicao)
                .WithMany(x => x.ReguaMedicaoValores)
                .HasForeignKey(x => x.ReguaMedicaoId)
                .WillCascadeOnDelete(true);
        }        
    }
}
