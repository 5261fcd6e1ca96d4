/*
 * Maps DFNumerador onto dfe09_numerador, which holds one row per combination of empresa, model,
 * series and environment. Each row has a required Numero and Data and a required link to its
 * empresa.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE09Configuration : EntityTypeConfiguration<DFNumerador>
    {
        public DFE09Configuration()
        {
            ToTable("dfe09_numerador");
            // The four-part key means that two series under the same empresa and model each get
            // their own row, and so do the two environments of one series.
            HasKey(x => new { x.EmpresaId, x.Modelo, x.Serie, x.Ambiente });
            // Excluido is left out of the table, so its value is neither saved nor loaded.
            Ignore(x => x.Excluido);

            Property(x => x.Ambiente)
                .HasColumnName("dfe09_ambiente")
                .HasMaxLength(1)
                .IsRequired();

            Property(x => x.Modelo)
                .HasColumnName("dfe09_modelo")
                .HasMaxLength(2)
                .IsRequired();
            
            Property(x => x.EmpresaId)
                .HasColumnName("ent01_empresaid")
                .IsRequired();

            Property(x => x.Serie)
                .HasColumnName("dfe09_serie")
                .HasMaxLength(3)
                .IsRequired();

            Property(x => x.Data)
                .HasColumnName("dfe09_data")
                .IsRequired();

            Property(x => x.Numero)
                .HasColumnName("dfe09_numero")
                .IsRequired();

            // Cascade is off, so an empresa that still has numbering rows can't be deleted.
            HasRequired(d => d.Empresa)
                .WithMany()
                .HasForeignKey(e => e.EmpresaId)
                .WillCascadeOnDelete(false);
        }
    }
}
