/*
 * Maps EstoqueVolume to est09_volumes with an identity key and a unique index over Id and
 * EstoqueId. Its quantity columns use the shared precision extension. Each volume belongs to one
 * Estoque, which exposes it through Volumes. MonitorId and ReguaMedicaoId are plain optional
 * columns, and no relationship is configured for them here.
 */
using FenteDex.BaseModels.Estoques;
using FenteDex.EFLibrary.Extensions;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Estoques
{
    public class EST09Configuration : EntityTypeConfiguration<EstoqueVolume>
    {
        public EST09Configuration()
        {
            ToTable("est09_volumes");

            HasKey(x => x.Id);

            // The pair of Id and EstoqueId is declared unique as an index of its own, separate
            // from the primary key on Id.
            HasIndex(x => new { x.Id, x.EstoqueId }).IsUnique();

            Property(x => x.Id)
                .HasColumnName("est09_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.EstoqueId)
                .HasColumnName("est01_id")
                .IsRequired();

            // A string limited to two characters, so a three-character value exceeds the column.
            Property(x => x.TanqueNumero)
                .HasColumnName("est09_tanquenumero")
                .HasMaxLength(2)
                .IsRequired();

            Property(x => x.Descricao)
                .HasColumnName("est09_descricao")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.CodigoMedidorAutomacao)
                .HasColumnName("est09_codigomedidorautomacao")
                .HasMaxLength(10)
                .IsRequired();

            Property(x => x.MonitorId)
                .HasColumnName("cmb09_id")
                .IsOptional();

            Property(x => x.QuantidadeDisponivel)
                .HasColumnName("est09_quantidadedisponivel")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.QuantidadeMaximaPermitida)
                .HasColumnName("est09_quantidademaximapermitida")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.VolumeMedido)
                .HasColumnName("est09_volumemedido")
                .HasQuantityPrecision()
                .IsOptional();

            Property(x => x.ReguaMedicaoId)
                .HasColumnName("cmb04_id")
                .IsOptional();

            // Cascade is off, so the foreign key refuses the delete of an Estoque that still has
            // volumes instead of removing them.
            HasRequired(x => x.Estoque)
                .WithMany(x => x.Volumes)
                .HasForeignKey(x => x.EstoqueId)
                .WillCascadeOnDelete(false);
        }
    }
}
