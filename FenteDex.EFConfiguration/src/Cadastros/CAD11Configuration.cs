/*
 * Maps GrupoTicketCarSmart to cad11_gruposticketcarsmart with only an identity key and a required
 * name capped at 60 characters. No relationships are configured here.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD11Configuration : EntityTypeConfiguration<GrupoTicketCarSmart>
    {
        public CAD11Configuration()
        {
            // Nome da tabela
            ToTable("cad11_gruposticketcarsmart");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad11_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Nome is NOT NULL, so every group row needs a name.
            Property(x => x.Nome).IsRequired().HasColumnName("cad11_nome").HasMaxLength(60);

        }
    }
}
