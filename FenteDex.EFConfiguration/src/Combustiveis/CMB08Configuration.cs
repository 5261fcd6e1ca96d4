/*
 * Maps the Descarregamento entity to table cmb08_descarregamentos. It stores an identity key, an
 * optional string, a capture time and two matching groups of readings, one for the start and one
 * for the end. Each group has a time and five decimal values. Every row must point to a Volume
 * through est09_id, and deleting that Volume does not cascade to these rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Combustiveis
{    
    /// <summary>
    /// EntityTypeConfiguration - CMB08_DESCARREGAMENTOS
    /// </summary>
    public class CMB08Configuration : EntityTypeConfiguration<Descarregamento>
    {
        /// <summary>
        /// Configurações de mapeamento - Fluent Mapping
        /// </summary>
        public CMB08Configuration()
        {
            ToTable("cmb08_descarregamentos");

            HasKey(x => new { x.Id });
            
            //Campos
            Property(x => x.Id).HasColumnName("cmb08_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.StringDescarga).HasColumnName("cmb08_stringdescarga").IsOptional();
            Property(x => x.VolumeId).HasColumnName("est09_id").IsRequired();
            // DataHora_Captura is its own required column, apart from the start and end times
            // below.
            Property(x => x.DataHora_Captura).HasColumnName("cmb08_datahora_captura").IsRequired();
            
            // Each start field has an _Fim counterpart below with the same facets, so a new
            // reading needs a column in both groups to keep them symmetric.
            Property(x => x.DataHora_Inicio).HasColumnName("cmb08_datahora_inicio").IsRequired();
            Property(x => x.Temperatura_Inicio).HasColumnName("cmb08_temperatura_inicio").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Atual_Inicio).HasColumnName("cmb08_volume_atual_inicio").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_20C_Inicio).HasColumnName("cmb08_volume_20c_inicio").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Agua_Inicio).HasColumnName("cmb08_volume_agua_inicio").HasUnitPrecision().IsRequired();
            Property(x => x.Altura_Produto_Inicio).HasColumnName("cmb08_altura_produto_inicio").HasUnitPrecision().IsRequired();

            // End readings use the same HasUnitPrecision as the start readings, so start and end
            // values are stored at the same scale.
            Property(x => x.DataHora_Fim).HasColumnName("cmb08_datahora_fim").IsRequired();
            Property(x => x.Temperatura_Fim).HasColumnName("cmb08_temperatura_fim").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Atual_Fim).HasColumnName("cmb08_volume_atual_fim").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_20C_Fim).HasColumnName("cmb08_volume_20c_fim").HasUnitPrecision().IsRequired();
            Property(x => x.Volume_Agua_Fim).HasColumnName("cmb08_volume_agua_fim").HasUnitPrecision().IsRequired();
            Property(x => x.Altura_Produto_Fim).HasColumnName("cmb08_altura_produto_fim").HasUnitPrecision().IsRequired();
            
            //Relacionamentos
            HasRequired(x => x.Volume)
            .WithMany()
            .HasForeignKey(x => x.VolumeId)
            .WillCascadeOnDelete(false);           
        }
    }
}
