/*
 * Proxy for product cost figures read from dbo.prd05_custos: three cost and quantity pairs and the
 * stock value derived from each pair. GetSqlQuery supplies the SELECT, whose column aliases match
 * the property names so a mapper binding by name can fill the object.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do DFeProdutoCustoInfo
    /// </summary>
    public class DFeProdutoCustoInfo : EntityProxyBase
    {
        #region Propriedades

        public decimal CustoFinal { get; set; }

        public decimal CustoInicial { get; set; }

        public decimal CustoReal { get; set; }

        public decimal QuantidadeInicial { get; set; }

        public decimal QuantidadeFinal { get; set; }

        public decimal Quantidade { get; set; }

        /// <summary>
        /// The three ValorEstoque values are computed in SQL, not in C#: QuantidadeFinal 10 and
        /// CustoFinal 2.5 give ValorEstoqueFinal 25.
        /// </summary>
        public decimal ValorEstoqueFinal { get; set; }

        public decimal ValorEstoqueInicial { get; set; }

        /// <summary>
        /// Pairs Quantidade with CustoReal, not with an initial or final quantity.
        /// </summary>
        public decimal ValorEstoqueReal { get; set; }

        #endregion Propriedades

        /// <summary>
        /// Returns the query without a WHERE clause, so it reads every row unless the caller
        /// appends a filter; the trailing space allows direct appending, and added conditions must
        /// use the alias pc.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT pc.prd05_custofinal CustoFinal, " +
                    "pc.prd05_custoinicial CustoInicial, " +
                    "pc.prd05_custoreal CustoReal, " +
                    "pc.prd05_quantidade Quantidade, " +
                    "pc.prd05_quantidadeinicial QuantidadeInicial, " +
                    "pc.prd05_quantidadefinal QuantidadeFinal, " +
                    "(pc.prd05_quantidadefinal * pc.prd05_custofinal) ValorEstoqueFinal, " +
                    "(pc.prd05_quantidadeinicial * pc.prd05_custoinicial) ValorEstoqueInicial, " +
                    "(pc.prd05_quantidade * pc.prd05_custoreal) ValorEstoqueReal " +
                    "FROM dbo.prd05_custos pc ";
        }
    }
}
