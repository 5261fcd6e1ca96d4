/*
 * Maps the DCVeiculos entity to the dcp01_veiculos table with Entity Framework's fluent
 * configuration. Each row gets a database-generated key and four required data columns: Carro, KM,
 * Motorista and Placa. Two required foreign keys tie each row to a ContaCorrente and to a
 * DocumentoFinanceiroInfo. Both of those entities list the rows in a
 * DocumentosComplementaresVeiculos collection, and neither relationship cascades deletes.
 */
using FenteDex.BaseModels.DocumentosComplementares;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.DocumentosComplementares
{
    public class DCP01Configuration : EntityTypeConfiguration<DCVeiculos>
    {
        public DCP01Configuration()
        {
            ToTable("dcp01_veiculos");

            HasKey(x => x.Id);

            // Identity means the database assigns the key on insert, so a new row's Id is filled
            // in only after SaveChanges.
            Property(x => x.Id)
                .HasColumnName("dcp01_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            Property(x => x.Carro)
                .HasColumnName("dcp01_carro")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.ContaCorrenteId)
                .HasColumnName("fin07_contacorrenteid")
                .IsRequired();

            Property(x => x.DocumentoFinanceiroInfoId)
                .HasColumnName("fin10_documentofinanceiroinfoId")
                .IsRequired();

            Property(x => x.KM)
                .HasColumnName("dcp01_km")
                .IsRequired();

            Property(x => x.Motorista)
                .HasColumnName("dcp01_motorista")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.Placa)
                .HasColumnName("dcp01_placa")
                .HasMaxLength(10)
                .IsRequired();

            // Cascade is off, so deleting a ContaCorrente does not delete its vehicle rows through
            // this relationship.
            HasRequired(x => x.ContaCorrente)
                .WithMany(x => x.DocumentosComplementaresVeiculos)
                .HasForeignKey(x => x.ContaCorrenteId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.DocumentoFinanceiroInfo)
                .WithMany(x => x.DocumentosComplementaresVeiculos)
                .HasForeignKey(x => x.DocumentoFinanceiroInfoId)
                .WillCascadeOnDelete(false);
        }
    }
}
