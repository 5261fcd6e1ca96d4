/*
 * Holds one cost row of Data and Valor, and builds SQL text that selects the newest matching
 * prd05_custos row for a product and company.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoCustoInfo
        : EntityProxyBase
    {
        public DateTime Data { get; set; }

        public decimal Valor { get; set; }

        public static string GetSqlQuery(int id, string empresaid, DateTime data, string origemid, string transacaoid)
        {
            // Single quotes are doubled so each id fits inside a quoted literal; for example, A'B
            // becomes 'A''B' in the query.
            empresaid = empresaid?.Replace("'", "''");
            origemid = origemid?.Replace("'", "''");
            transacaoid = transacaoid?.Replace("'", "''");

            var query = "SELECT TOP (1) pc.prd05_datamovimento Data, pc.prd05_custofinal Valor " +
                             $"FROM prd05_custos pc WHERE " +
                             $"pc.prd01_id = {id} " +
                             $"AND pc.ent01_empresaid = '{empresaid}' ";


            // When both origemid and transacaoid are non-empty, the row is matched by transaction
            // and origin and data is ignored. Otherwise the newest row dated on or before data's
            // calendar day is taken.
            if (!string.IsNullOrEmpty(origemid) && !string.IsNullOrEmpty(transacaoid))
            {
                query += $"AND pc.sis06_id = '{transacaoid}' " +
                        $"AND pc.prd05_origemid = '{origemid}' ";
            }
            else
            {
                // The slash in this custom format is the current culture's date separator.
                query += $"AND CAST(pc.prd05_datamovimento AS DATE) <= '{data:yyyy/MM/dd}' ";

            }


            return query += "ORDER BY pc.prd05_datamovimento DESC";

        }
    }
}
