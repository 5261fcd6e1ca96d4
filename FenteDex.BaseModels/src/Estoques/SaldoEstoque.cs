/*
 * SaldoEstoque holds a dated balance for one product in one Estoque: starting and final amounts,
 * total entries and exits, and an average sale price. No Id property is declared; the class
 * carries EstoqueId, ProdutoId and Data instead.
 */
using System;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.BaseModels.Estoques
{
    public class SaldoEstoque : EntityBase
    {
        public DateTime Data { get; set; }
        public Guid EstoqueId { get; set; }
        public int ProdutoId { get; set; }
        public string DashStamp { get; set; }
        public decimal SaldoInicial { get; set; }
        public decimal SaldoFinal { get; set; }
        public decimal TotalEntradas { get; set; }
        public decimal TotalSaidas { get; set; }
        public bool Partida { get; set; }
        public decimal PrecoVendaMedio { get; set; }

        public virtual Estoque Estoque { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
