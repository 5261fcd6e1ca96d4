/*
 * Maps the nozzle entity to cmb02_bicos: an identity key, a unique index with the owning pump's
 * id, column names and sizes, decimal precision through the imported extension methods, and a
 * required link to a tank. The pump side of the relationship, with its cascade delete, is
 * configured on the pump mapping, so both mappings must agree on the cmb01_id column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB02Configuration : EntityTypeConfiguration<BicoCombustivel>
    {
        public CMB02Configuration()
        {
            ToTable("cmb02_bicos");

            HasKey(x => x.Id);

            // The database rejects a second row with the same nozzle id and pump id.
            HasIndex(x => new { x.Id, x.BombaId })
                .IsUnique();

            Property(x => x.Id)
                .HasColumnName("cmb02_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();                

            // Uses the same column name as the pump's key. The foreign key to cmb01_bombas is
            // declared by the pump mapping's HasMany, not here.
            Property(x => x.BombaId)
                .HasColumnName("cmb01_id")                
                .IsRequired();

            Property(x => x.CodigoMonitor)
                .HasColumnName("cmb02_codigomonitor")
                .HasMaxLength(3)
                .IsOptional();

            Property(x => x.ControleEncerrante)
                .HasColumnName("cmb02_controleencerrante")
                .IsRequired();

            Property(x => x.Desativado)
                .HasColumnName("cmb02_desativado")
                .IsRequired();

            Property(x => x.EscalaQuantidade)
                .HasColumnName("cmb02_escalaquantidade")
                .IsOptional();

            Property(x => x.EscalaValorUnitario)
                .HasColumnName("cmb02_escalavalorunitario")
                .IsOptional();

            Property(x => x.Local)
                .HasColumnName("cmb02_local")
                .IsRequired();

            Property(x => x.Numero)
                .HasColumnName("cmb02_numero")
                .HasMaxLength(3)
                .IsRequired();             

            // HasQuantityPrecision and HasTotalPrecision come from the imported extensions
            // namespace. The precision and scale they set are defined there, so changing them
            // alters every column mapped with them.
            Property(x => x.QuantidadeAfericao)
                .HasColumnName("cmb02_quantidadeafericao")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.Status)
                .HasColumnName("cmb02_status")
                .HasMaxLength(20)
                .IsOptional();

            // None means the application must assign the tank id before saving; the database does
            // not generate it.
            Property(x => x.TanqueId)
                .HasColumnName("est09_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.UltimoEncerrante)
                .HasColumnName("cmb02_ultimoencerrante")
                .HasTotalPrecision()
                .IsOptional();

            Property(x => x.ValorAbertura)
                .HasColumnName("cmb02_valorabertura")
                .HasTotalPrecision()
                .IsRequired();

            Property(x => x.ValorFechamento)
                .HasColumnName("cmb02_valorfechamento")
                .HasTotalPrecision()
                .IsOptional();

            // Three required unit-price columns, suffixed nivel0 to nivel2, share the total
            // precision.
            Property(x => x.ValorLitro_Nivel0)
                .HasColumnName("cmb02_valorlitro_nivel0")
                .HasTotalPrecision()
                .IsRequired();

            Property(x => x.ValorLitro_Nivel1)
                .HasColumnName("cmb02_valorlitro_nivel1")
                .HasTotalPrecision()
                .IsRequired();

            Property(x => x.ValorLitro_Nivel2)
                .HasColumnName("cmb02_valorlitro_nivel2")
                .HasTotalPrecision()
                .IsRequired();

            // The tank's Bicos collection is the inverse navigation. Cascade is off, so a tank
            // with nozzles cannot be deleted until they are moved or removed.
            HasRequired(x => x.Tanque)
                .WithMany(x => x.Bicos)
                .HasForeignKey(x => x.TanqueId)
                .WillCascadeOnDelete(false);
        }
    }
}
