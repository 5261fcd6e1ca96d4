/*
 * Maps Departamento to cad09_departamentos with an identity key, a required name of up to 60
 * characters and an optional description.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD09Configuration : EntityTypeConfiguration<Departamento>
    {
        public CAD09Configuration()
        {
            // Nome da tabela
            ToTable("cad09_departamentos");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad09_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.Nome).IsRequired().HasColumnName("cad09_nome").HasMaxLength(60);
            // varchar(max) stores the description as unbounded non-Unicode text, and IsOptional
            // lets the column be NULL.
            Property(x => x.Descricao).IsOptional().HasColumnName("cad09_descricao").HasColumnType("varchar(max)");
        }
    }
}
