/*
 * One inventory line per product and date, with quantity, unit value and total held as independent
 * decimals. Nothing here multiplies Quantidade by ValorUnitario, so ValorTotal is whatever was
 * set.
 */
using System;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.BaseModels.LivrosFiscais.Proxy
{
    public class SpedFiscalInventario
    {
        public decimal Aliquota { get; set; }
        public string CstId { get; set; }
        public DateTime Data { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorUnitario { get; set; }
        public string UnidadeId { get; set; }
    }
}
