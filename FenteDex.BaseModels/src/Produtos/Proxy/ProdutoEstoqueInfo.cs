/*
 * Holds stock figures and builds SQL that sums available quantity over rel05_prd01xest01 rows
 * joined to est01_estoques. Data is the server's current time, PrecoVendaMedio is 0, and the other
 * quantity fields are not selected.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoEstoqueInfo
        : EntityProxyBase
    {
        public DateTime Data { get; set; }

        public decimal Quantidade { get; set; }

        public decimal QuantidadeEntrada { get; set; }
        public decimal QuantidadeMaxima { get; set; }

        public decimal QuantidadeMinima { get; set; }

        public decimal QuantidadeSaida { get; set; }

        public decimal PrecoVendaMedio { get; set; }

        public static string GetSqlQuery(int id, string empresaid, string tipo, string estoqueid)
        {
            empresaid = empresaid?.Replace("'", "''");
            estoqueid = estoqueid?.Replace("'", "''");

            // Any tipo other than S, null included, filters on entrada.
            var tipoMov = tipo == "S" ? "ee.est01_saida = 1" : "ee.est01_entrada = 1";
            return "SELECT TOP (1) " +
                         $"GETDATE() Data, " +
                         $"SUM(rp.rel05_quantidadedisponivel) Quantidade, " +
                         $"0 PrecoVendaMedio " +
                         "FROM dbo.rel05_prd01xest01 rp " +
                         $"INNER JOIN dbo.est01_estoques ee ON ee.est01_id = rp.est01_id " +
                         $"WHERE " +
                         $"rp.prd01_id = {id} " +
                        $"{(string.IsNullOrEmpty(estoqueid) ? $"AND ee.ent01_empresaid = '{empresaid}' AND {tipoMov} " : $"AND ee.est01_id = '{estoqueid}'")}";
        }
    }
}
