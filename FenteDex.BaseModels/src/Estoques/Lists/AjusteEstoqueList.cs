/*
 * Row shapes for listing adjustments and their items, holding display values such as a user name
 * and an item count rather than references.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques.Lists
{
    public class AjusteEstoqueList : ListBase
    {
        /// <summary>
        /// Id is a string here although AjusteEstoque.Id is an int.
        /// </summary>
        public string Id { get; set; }
        public DateTime Data { get; set; }
        public long? DfeId { get; set; }
        public string Justificativa { get; set; }
        public int Items { get; set; }
        public string Situacao { get; set; }
        public string Tipo { get; set; }
        public string Usuario { get; set; }
    }

    public class AjusteEstoqueItensList : ListBase
    {
        public string Id { get; set; }
        public DateTime Data { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        /// <summary>
        /// Quantities are double, while AjusteEstoqueProduto uses decimal.
        /// </summary>
        public double QuantidadeInicial { get; set; }
        public double QuantidadeAjuste { get; set; }
    }
}
