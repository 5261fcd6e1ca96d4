/*
 * Maps ModeloVeiculo to cad13_modelosveiculo. Each model belongs to one manufacturer through
 * cad12_id and owns a collection of Veiculos. Neither link cascades, so a model is not deleted
 * with its manufacturer, and deleting a model never removes its vehicles.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD13Configuration : EntityTypeConfiguration<ModeloVeiculo>
    {
        public CAD13Configuration()
        {
            // Nome da tabela
            ToTable("cad13_modelosveiculo");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad13_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // cad12_id is the foreign key column for the manufacturer relationship that
            // CAD12Configuration declares. It is NOT NULL to match the required side of that link.
            Property(x => x.FabricanteVeiculoId).IsRequired().HasColumnName("cad12_id");
            Property(x => x.FipeId).IsRequired().HasColumnName("cad13_fipeid");
            Property(x => x.Nome).IsRequired().HasColumnName("cad13_nome").HasMaxLength(60);
            Property(x => x.Sistema).IsRequired().HasColumnName("cad13_sistema");
            
            
            // Relacionamentos
            HasMany(x => x.Veiculos).WithRequired(x => x.ModeloVeiculo).HasForeignKey(x => x.ModeloVeiculoId).WillCascadeOnDelete(false);
        }
    }
}
