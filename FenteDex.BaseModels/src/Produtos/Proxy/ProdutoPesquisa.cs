/*
 * One flat product row: a long Id, Codigo and descriptions, CustoAtual, MargemLucro, PrecoVenda
 * and QuantidadeEstoque as decimals, an int TipoProdutoId and a string UnidadeMedidaId.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
  public class ProdutoPesquisa
    : EntityProxyBase
  {
        public long Id { get; set; }

        public string Codigo { get; set; }
        public decimal CustoAtual { get; set; }

        public string Descricao { get; set; }

        public string GrupoDescricao { get; set; }

        public decimal MargemLucro { get; set; }

        public decimal PrecoVenda { get; set; }

        public decimal QuantidadeEstoque { get; set; }

        public int TipoProdutoId { get; set; }

        public string UnidadeMedidaId { get; set; }
    }
}
