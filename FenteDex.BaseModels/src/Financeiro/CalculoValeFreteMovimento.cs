/*
 * Holds one line of a CalculoValeFrete: the entity, client code and document it concerns, plus the
 * weights, price, tolerance and amount fields for that line. It links to its parent through
 * CalculoValeFreteId and to an Entidade through EntidadeId. Nothing here computes TotalLiquido,
 * SaldoFrete or ValorFrete, so they arrive already filled.
 */
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class CalculoValeFreteMovimento : EntityBase
    {
        public int Id { get; set; }
        public string ClienteCodigo { get; set; }
        public string TipoNome { get; set; }
        public decimal Adiantamento { get; set; }
        /// <summary>
        /// Must equal the Id of the owning CalculoValeFrete, which is the object the
        /// CalculoValeFrete navigation below refers to.
        /// </summary>
        public int CalculoValeFreteId { get; set; }
        public Guid EntidadeId { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal Pedagio { get; set; }
        public decimal PesoChegada { get; set; }
        public decimal PesoSaida { get; set; }
        public decimal Preco { get; set; }
        public decimal Quebra { get; set; }
        public string Tipo { get; set; }
        public decimal ToleranciaParcial { get; set; }
        public decimal ToleranciaParcialTaxa { get; set; }
        public decimal TotalLiquido { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal SaldoFrete { get; set; }
        public decimal Seguro { get; set; }
        public virtual CalculoValeFrete CalculoValeFrete { get; set; }
        public virtual Entidade Entidade { get; set; }
    }
}
