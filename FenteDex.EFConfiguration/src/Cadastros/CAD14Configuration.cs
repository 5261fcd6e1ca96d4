/*
 * Maps the vehicle entity to cad14_veiculos, turning each property into a column with its own
 * name, length and nullability. Every vehicle is tied to a required city and a required entity.
 * Apart from the key, only the city, entity and model ids are required, so the descriptive vehicle
 * data can all be left null.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD14Configuration : EntityTypeConfiguration<Veiculo>
    {
        public CAD14Configuration()
        {
            ToTable("cad14_veiculos");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("cad14_id").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            Property(x => x.AnoFabricacao).HasColumnName("cad14_anofabricacao").IsOptional();
            Property(x => x.AnoModelo).HasColumnName("cad14_anomodelo").IsOptional();
            Property(x => x.Capacidade).HasColumnName("cad14_capacidade").IsOptional();
            Property(x => x.Categoria).HasColumnName("cad14_categoria").HasMaxLength(1).IsOptional();
            Property(x => x.Chassi).HasColumnName("cad14_chassi").HasMaxLength(20).IsOptional();
            // The city id is stored in a column named after the city table's key (aux02_id) rather
            // than one with the cad14 prefix. This matters when writing raw SQL against this
            // table.
            Property(x => x.CidadeId).HasColumnName("aux02_id").IsRequired();
            Property(x => x.Combustivel).HasColumnName("cad14_combustivel").HasMaxLength(1).IsOptional();
            Property(x => x.Cor).HasColumnName("cad14_cor").HasMaxLength(20).IsOptional();
            Property(x => x.DataGarantia).HasColumnName("cad14_datagarantia").IsOptional();
            Property(x => x.EntidadeId).HasColumnName("ent01_entidadeid").IsRequired();
            Property(x => x.Kilometragem).HasColumnName("cad14_kilometragem").IsOptional();
            Property(x => x.Lacre).HasColumnName("cad14_lacre").HasMaxLength(10).IsOptional();
            Property(x => x.Licenciamento).HasColumnName("cad14_licenciamento").IsOptional();
            Property(x => x.LitragemTanque).HasColumnName("cad14_litragemtanque").IsOptional();
            Property(x => x.LitragemTanqueReserva).HasColumnName("cad14_litragemtanqueReserva").IsOptional();
            // ModeloVeiculoId is mapped here only as a required column named cad13_id; this class
            // configures no relationship for it.
            Property(x => x.ModeloVeiculoId).HasColumnName("cad13_id").IsRequired();
            Property(x => x.Observacao).HasColumnName("cad14_observacao").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.Placa).HasColumnName("cad14_placa").HasMaxLength(8).IsOptional();
            Property(x => x.Potencia).HasColumnName("cad14_potencia").IsOptional();
            Property(x => x.QuantidadeCombustivel).HasColumnName("cad14_quantidadecombustivel").HasTotalPrecision(2).IsOptional();
            Property(x => x.Renavan).HasColumnName("cad14_renavan").HasMaxLength(20).IsOptional();
            Property(x => x.Situacao).HasColumnName("cad14_situacao").HasMaxLength(60).IsOptional();


            HasRequired(x => x.Cidade).WithMany().HasForeignKey(x => x.CidadeId).WillCascadeOnDelete(false);
            // Unlike the city link, this one names the inverse collection, so an entity's Veiculos
            // are loaded through this foreign key. With cascade off, deleting an entity that still
            // has vehicles is refused.
            HasRequired(x => x.Entidades).WithMany(x => x.Veiculos).HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
        }
    }
}
