/*
 * Maps Feriado to cad07_feriados with an identity key, three required columns and a required link
 * to Empresa.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD07Configuration : EntityTypeConfiguration<Feriado>
    {
        public CAD07Configuration()
        {
            // Nome da tabela
            ToTable("cad07_feriados");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad07_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.Descricao).IsRequired().HasColumnName("cad07_descricao");
            // DiaMes holds at most five characters.
            Property(x => x.DiaMes).IsRequired().HasColumnName("cad07_diames").HasMaxLength(5);
            // EmpresaId is the foreign key for the required Empresa link. With cascade off,
            // deleting a company never removes its holidays, and the delete fails while they still
            // reference it.
            Property(x => x.EmpresaId).IsRequired().HasColumnName("ent01_empresaid");
            // Relacionamentos
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
        }
    }
}
