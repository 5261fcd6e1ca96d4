/*
 * Maps Cargo to cad08_cargos with an identity key, a required name of up to 60 characters and five
 * required columns: Caixeiro, Cobrador, Entregador, Gerente and Vendedor.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD08Configuration : EntityTypeConfiguration<Cargo>
    {
        public CAD08Configuration()
        {
            // Nome da tabela
            ToTable("cad08_cargos");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad08_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Each of these is its own NOT NULL column, and nothing here makes them exclusive, so
            // one row can have several set at once.
            Property(x => x.Caixeiro).IsRequired().HasColumnName("cad08_caixeiro");
            Property(x => x.Cobrador).IsRequired().HasColumnName("cad08_cobrador");
            Property(x => x.Entregador).IsRequired().HasColumnName("cad08_entregador");
            Property(x => x.Gerente).IsRequired().HasColumnName("cad08_gerente");
            Property(x => x.Nome).IsRequired().HasColumnName("cad08_nome").HasMaxLength(60);
            Property(x => x.Vendedor).IsRequired().HasColumnName("cad08_vendedor");
        }
    }
}
