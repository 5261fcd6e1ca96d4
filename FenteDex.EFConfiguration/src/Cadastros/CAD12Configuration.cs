/*
 * Maps FabricanteVeiculo to cad12_fabricantesveiculo and declares its one-to-many link to
 * ModeloVeiculo. CAD13Configuration maps the same link from the model's side through cad12_id.
 * Cascade is off, so deleting a manufacturer never removes its models.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD12Configuration : EntityTypeConfiguration<FabricanteVeiculo>
    {
        public CAD12Configuration()
        {
            // Nome da tabela
            ToTable("cad12_fabricantesveiculo");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad12_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.Nome).IsRequired().HasColumnName("cad12_nome").HasMaxLength(60);
            Property(x => x.Sistema).IsRequired().HasColumnName("cad12_sistema");
            // TipoId is stored in tip08_id, but no relationship is configured for it here, so EF
            // treats it as a plain required column.
            Property(x => x.TipoId).IsRequired().HasColumnName("tip08_id");

            // Relacionamentos
            HasMany(x => x.ModelosVeiculo).WithRequired(x => x.FabricanteVeiculo).HasForeignKey(x => x.FabricanteVeiculoId).WillCascadeOnDelete(false);
        }
    }
}
