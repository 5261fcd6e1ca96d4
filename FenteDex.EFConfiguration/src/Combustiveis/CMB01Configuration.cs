/*
 * Maps the pump entity to the cmb01_bombas table in Entity Framework 6's code-first model, setting
 * the key, a unique index, column names, lengths and nullability, and two relationships; EF
 * applies it when the configuration is registered with the model builder.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB01Configuration : EntityTypeConfiguration<BombaCombustivel>
    {
        public CMB01Configuration()
        {
            ToTable("cmb01_bombas");

            HasKey(x => x.Id);

            // The database rejects a second row with the same pump id and company id.
            HasIndex(x => new { x.Id, x.EmpresaId })
                .IsUnique();

            Property(x => x.Id)
                .HasColumnName("cmb01_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.BombaMecanica)
                .HasColumnName("cmb01_bombamecanica")
                .IsRequired();

            Property(x => x.Desativado)
                .HasColumnName("cmb01_desativado")
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Property(x => x.Fabricante)
                .HasColumnName("cmb01_fabricante")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.Modelo)
                .HasColumnName("cmb01_modelo")
                .HasMaxLength(60)
                .IsRequired();

            // Optional, so the column is nullable; no relationship is configured for it here.
            Property(x => x.MonitorId)
                .HasColumnName("cmb09_id")
                .IsOptional();

            Property(x => x.Numero)
                .HasColumnName("cmb01_numero")
                .HasMaxLength(3)
                .IsRequired();

            Property(x => x.PrecosPorNiveis)
                .HasColumnName("cmb01_precoporniveis")
                .IsRequired();

            Property(x => x.Serie)
                .HasColumnName("cmb01_serie")
                .HasMaxLength(20)
                .IsRequired();

            Property(x => x.TipoMedicao)
                .HasColumnName("cmb01_tipomedicao")
                .HasMaxLength(1)
                .IsRequired();

            // Cascade is off, so deleting a company that still has pumps fails on the foreign key.
            HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);

            // Deleting a pump also deletes its nozzles through cmb01_id. The delete still fails if
            // a nozzle has interventions or the pump has seal records, because those foreign keys
            // do not cascade.
            HasMany(x => x.BicosCombustivel)
                .WithRequired(x => x.BombaCombustivel)
                .HasForeignKey(x => x.BombaId)
                .WillCascadeOnDelete(true);
        }
    }
}
