/*
 * Maps the Medicao entity to table cmb07_medicoes: an identity key, an optional string,
 * IsRequeridoPdv, a required timestamp and seven required decimal readings. Each row is linked to
 * a Volume through est09_id. All seven readings use HasUnitPrecision, so their precision is set in
 * one place.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;


namespace FenteDex.EFConfiguration.Combustiveis
{
    /// <summary>
    /// EntityTypeConfiguration - CMB07_MEDICOES
    /// </summary>
    public class CMB07Configuration : EntityTypeConfiguration<Medicao>
    {
        /// <summary>
        /// Configurações de mapeamento - Fluent Mapping
        /// </summary>
        public CMB07Configuration()
        {
            ToTable("cmb07_medicoes");

            // A one-member anonymous type gives the same key as HasKey(x => x.Id), and the
            // database generates Id on insert.
            HasKey(x => new {x.Id});
            
            //Campos
            Property(x => x.Id).HasColumnName("cmb07_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.StringMedicao).HasColumnName("cmb07_stringmedicao").IsOptional();
            Property(x => x.IsRequeridoPdv).HasColumnName("cmb07_isrequeridopdv").IsRequired();
            // VolumeId is the required foreign key of the Volume relationship below. Cascade is
            // off, so deleting a Volume does not remove its Medicao rows.
            Property(x => x.VolumeId).HasColumnName("est09_id").IsRequired();
            Property(x => x.DataHora_Movimento).HasColumnName("cmb07_datahora_movimento").IsRequired();
            Property(x => x.Temperatura).HasColumnName("cmb07_temperatura").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Atual).HasColumnName("cmb07_volume_atual").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_20C).HasColumnName("cmb07_volume_20c").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Complementar).HasColumnName("cmb07_volume_complementar").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Agua).HasColumnName("cmb07_volume_agua").HasUnitPrecision().IsRequired();
            Property(x => x.Altura_Produto).HasColumnName("cmb07_altura_produto").HasUnitPrecision().IsRequired();
            Property(x => x.Altura_Agua).HasColumnName("cmb07_altura_agua").HasUnitPrecision().IsRequired();
            
            //Relacionamentos
            HasRequired(x => x.Volume)
            .WithMany()
            .HasForeignKey(x => x.VolumeId)
            .WillCascadeOnDelete(false);
        }
    }
}
