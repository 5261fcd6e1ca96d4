/*
 * Vehicle entity that holds registration, fuel, tank, mileage and warranty data for an Entidade.
 * EntidadeId, ModeloVeiculoId and CidadeId each pair with a navigation property (Entidades,
 * ModeloVeiculo, Cidade). These keys and both date fields are non-nullable, so they default to 0
 * or DateTime.MinValue when never set.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class Veiculo : EntityBase
    {
        public int Id { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Categoria { get; set; }
        public int Capacidade { get; set; }
        public int CidadeId { get; set; }
        public string Chassi { get; set; }
        public string Combustivel { get; set; }
        public string Cor { get; set; }
        public DateTime DataGarantia { get; set; }
        public Guid EntidadeId { get; set; }
        public long Kilometragem { get; set; }
        public string Lacre { get; set; }
        public DateTime Licenciamento { get; set; }
        public int LitragemTanque { get; set; }
        public int LitragemTanqueReserva { get; set; }
        public int ModeloVeiculoId { get; set; }
        public string Observacao { get; set; }
        public string Placa { get; set; }
        public int Potencia { get; set; }
        public decimal QuantidadeCombustivel { get; set; }
        public string Renavan { get; set; }
        public string Situacao { get; set; }
        public virtual FenteDex.BaseModels.Entidades.Entidade Entidades { get; set; }
        public virtual ModeloVeiculo ModeloVeiculo { get; set; }
        public virtual FenteDex.BaseModels.Auxiliares.Cidade Cidade { get; set; }
    }
}
