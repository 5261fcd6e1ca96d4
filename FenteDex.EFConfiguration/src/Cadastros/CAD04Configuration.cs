/*
 * Maps the Email entity to the cad04_emails table, with an identity key, a required owner id and a
 * required Principal flag.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD04Configuration : EntityTypeConfiguration<Email>
    {
        public CAD04Configuration()
        {
            //Configurações das Tabelas:
            ToTable("cad04_emails");
            //Definição das PKs:
            HasKey(x => x.Id);
            //Configurações das colunas:
            Property(x => x.Id).HasColumnName("cad04_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // Endereco is the address text. It is capped at 100 characters and not marked
            // required.
            Property(x => x.Endereco).HasColumnName("cad04_endereco").HasMaxLength(100);
            // The application supplies EntidadeId, and it must be present.
            Property(x => x.EntidadeId).HasColumnName("ent01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Principal).HasColumnName("cad04_principal").IsRequired();
        }
    }
}
