/*
 * One product's line in a cost movement: real cost, quantity and whether it generates cost.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class TrsCustoData : EntityProxyBase
    {
        /// <summary>
        /// The only constructor sets all four properties, so every line needs each value up front.
        /// </summary>
        public TrsCustoData(int produtoid, decimal custoreal, decimal quantidade, bool geracusto)
        {
            CustoReal = custoreal;
            GeraCusto = geracusto;
            ProdutoId = produtoid;
            Quantidade = quantidade;
        }

        public decimal CustoReal { get; set; }
        public bool GeraCusto { get; set; }
        public int ProdutoId { get; set; }
        public decimal Quantidade { get; set; }
    }
}
