/*
 * Maps the ReguaMedicao entity to cmb04_reguasmedicao with an identity key, a company column, a
 * 60-character description and an inactive flag, and makes the company link required.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB04Configuration : EntityTypeConfiguration<ReguaMedicao>
    {
        public CMB04Configuration()
        {
            ToTable("cmb04_reguasmedicao");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cmb04_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            // The column is named ent01_id here, while the pump table names its company column
            // ent01_empresaid.
            Property(x => x.EmpresaId)
                .HasColumnName("ent01_id")
                .IsRequired();

            Property(x => x.Descricao)
                .HasColumnName("cmb04_descricao")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.Desativado)
                .HasColumnName("cmb04_desativado")
                .IsRequired();

            // There is no inverse collection on the company. Cascade is off, so a company that
            // still has rows here cannot be deleted.
            HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);
        }
    }
}
