/*
 * Commission record for an employee on one product sale within a commission campaign. It stores
 * quantity, sale, cost, profit, discount and surcharge values, the rate and the commission amount.
 * It links to the campaign, the sale information and the product, and optionally to a fuel nozzle
 * and a stock.
 */
using System;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVComissionamento : EntityBase
    {
        public long Id { get; set; }
        public string AplicarSobre { get; set; }
        /// <summary>
        /// Nozzle, sale information, pump reading and stock are nullable, so a record can exist
        /// without any of them.
        /// </summary>
        public int? BicoId { get; set; }
        public int CampanhaComissionamentoId { get; set; }
        public DateTime DataHora { get; set; }
        public long? DVInformacaoId { get; set; }
        public decimal? Encerrante { get; set; }
        public Guid? EstoqueId { get; set; }
        /// <summary>
        /// Points to an Entidade, loaded through the Funcionario navigation.
        /// </summary>
        public Guid FuncionarioId { get; set; }
        public int ProdutoId { get; set; }
        public bool Retida { get; set; }
        public Decimal Quantidade { get; set; }
        public Decimal SaldoQuantidade { get; set; }
        public Decimal SaldoVenda { get; set; }
        public Decimal Taxa { get; set; }
        public string TipoComissao { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorComissao { get; set; }
        public decimal ValorCusto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLucro { get; set; }
        public decimal ValorVenda { get; set; }

        #region Relacionamento
        public virtual BicoCombustivel BicoCombustivel { get; set; }

        public virtual CampanhaComissionamento CampanhaComissionamento { get; set; }

        public virtual DVInformacao DVInformacao { get; set; }

        public virtual Entidade Funcionario { get; set; }

        public virtual Estoque Estoque { get; set; }

        public virtual Produto Produto { get; set; }
        #endregion
    }
}
