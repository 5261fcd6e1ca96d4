/*
 * Records, for a stock keyed by Guid and a product keyed by int, a deactivation flag and decimal
 * quantities to enter, to withdraw, available, physical, maximum and minimum. No quantity is
 * derived from another here. The class only holds the values beside the related Estoque and
 * Produto.
 */
using System;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL05_PRD01XEST01 : EntityBase
    {
        public Guid EstoqueId { get; set; }
        public int ProdutoId { get; set; }
        public bool Desativado { get; set; }
        public decimal QuantidadeAEntrar { get; set; }
        public decimal QuantidadeARetirar { get; set; }
        public decimal QuantidadeDisponivel { get; set; }
        public decimal QuantidadeFisica { get; set; }
        public decimal QuantidadeMaxima { get; set; }
        public decimal QuantidadeMinima { get; set; }

        public virtual Estoque Estoque { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
