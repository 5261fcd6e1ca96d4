/*
 * EstoqueVolume describes one volume of an Estoque, linked back by EstoqueId, with quantity limits
 * and readings plus optional monitor and measuring-rule references.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques
{
    public class EstoqueVolume : EntityBase
    {
        public Guid Id { get; set; }
        public Guid EstoqueId { get; set; }
        public string TanqueNumero { get; set; }
        public string Descricao { get; set; }
        public string CodigoMedidorAutomacao { get; set; }
        public Guid? MonitorId { get; set; }
        /// <summary>
        /// QuantidadeDisponivel, QuantidadeMaximaPermitida and VolumeMedido are independent fields;
        /// no rule here keeps one within another.
        /// </summary>
        public decimal QuantidadeDisponivel { get; set; }
        public decimal QuantidadeMaximaPermitida { get; set; }
        public decimal VolumeMedido { get; set; }
        public int? ReguaMedicaoId { get; set; }

        public virtual List<BicoCombustivel> Bicos { get; set; }
        public virtual Estoque Estoque { get; set; }
        /// <summary>
        /// Unlike the other references, Monitor is not declared virtual.
        /// </summary>
        public MonitorCombustivel Monitor { get; set; }
        public virtual ReguaMedicao ReguaMedicao { get; set; }
        public virtual List<SaldoVolume> SaldosVolume { get; set; }
    }

}
