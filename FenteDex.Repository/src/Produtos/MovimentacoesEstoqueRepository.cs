/*
 * Records stock movements in est02_movimentacoes that belong to a transaction, an origin and a
 * product, and reverses them. MovimentaEstoque first looks for a matching movement that is not yet
 * reversed. It returns early for duplicates, for reversals with nothing to reverse, and for
 * products whose group type id is 3. For "AJE-EST" and "INV-EST" it turns the given amount into
 * the absolute difference from a stock or volume balance. A reversal marks the original row as
 * reversed and inserts an opposite-type row under "EST-ETO". The repository also lists movements
 * by origin and lists top-level product groups for OData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Produtos
{
    public class MovimentacoesEstoqueRepository : RepositoryBase<MovimentacaoEstoque>
    {
        public MovimentacoesEstoqueRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        /// <summary>
        /// Returns every movement for the transaction, origin and product, reversed ones included,
        /// with columns aliased to MovimentacaoEstoque property names.
        /// </summary>
        public IEnumerable<MovimentacaoEstoque> GetMovimentacaoEstoqueFromOrigem(string transacaoid, string origemid, int produtoid)
        {
            var sql = @"SELECT em.est02_id Id , em.est02_data Data , em.est01_id EstoqueId , em.est02_historico Historico , em.sis06_id Origem , em.est02_origemid OrigemId , em.prd01_id ProdutoId , em.est02_quantidade Quantidade , em.est02_tipo Tipo , em.est09_id VolumeId " +
                      "FROM est02_movimentacoes em WHERE em.sis06_id = @transacaoid AND em.est02_origemid = @origemid " +
                      $"AND em.prd01_id = {produtoid}";

            return Query<MovimentacaoEstoque>(sql, new { transacaoid, origemid });
        }

        /// <summary>
        /// transacaoacao is the movement type, which is swapped between "S" and "E" on reversal.
        /// When estorno is true, the call reverses the matching movement instead of creating a new
        /// one.
        /// </summary>
        public void MovimentaEstoque(string transacaoid, string transacaoacao, string origemid, DateTime data, string historico, int produtoid, decimal quantidade,
            bool estorno, string estoqueid = null, string volumeid = null, bool calcularQtde = true, bool reprocessar = false)
        {
            #region Verificacoes

            // The estoqueid and volumeid filters are added only when those values are given, so an
            // omitted one matches any stock or volume.
            var sqlVerificacao = "SELECT em.est02_id, em.est02_estornado " +
                        "FROM est02_movimentacoes em WHERE em.sis06_id = @transacaoid AND em.est02_origemid = @origemid " +
                        $"AND em.prd01_id = {produtoid} " +
                        "AND em.est02_tipo = @transacaoacao AND em.est02_estornado = 0";

            if (!string.IsNullOrEmpty(estoqueid))
            {
                sqlVerificacao += " AND em.est01_id = @estoqueid ";
            }

            if (!string.IsNullOrEmpty(volumeid))
            {
                sqlVerificacao += " AND em.est09_id = @volumeid ";
            }

            // When no row matches, the default tuple (null, false) is returned.
            var verificacao = QueryFirstOrDefault<(long?, bool)>(sqlVerificacao, new { transacaoid, origemid, transacaoacao, estoqueid, volumeid });

            // If a row exists and this is not a reversal, the call logs and stops, to avoid a
            // duplicate. If a row exists and this is a reversal, it goes on. If no row exists, a
            // reversal stops and a new movement goes on.
            if (verificacao.Item1.HasValue)
            {
                if (verificacao.Item2 == false && !estorno)
                {
                    Logger.Info($"Já existe movimentação de estoque para a transação! [TRS: {transacaoid} - Origem: {origemid} - ProdutoId: {produtoid}]");
                    return;
                }
            }
            else
            {
                if (estorno)
                    return;
            }

            var sqlInativo = "SELECT pg.tip04_id, pp.prd01_escalaquantidade FROM prd01_produtos pp INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id WHERE " +
                            $"pp.prd01_id = {produtoid}";

            // An unknown product yields (0, 0), so it is not skipped.
            var tipoProduto = QueryFirstOrDefault<(int, int)>(sqlInativo, null);

            if (tipoProduto.Item1 == 3)
                return;

            #endregion

            // When calcularQtde is false, the caller's quantity is used as given.
            if (calcularQtde)
            {
                // Example: a balance of 10 and a given amount of 7 give a movement of 3; an amount
                // of 12 gives 2. The sign is lost, so the movement type alone carries the
                // direction.
                if (transacaoid == "AJE-EST" || transacaoid == "INV-EST")
                {
                    string sql;

                    if (!string.IsNullOrEmpty(volumeid))
                    {
                        // "INV-EST" with a volume uses the latest volume balance dated on or
                        // before data, among rows with est10_partida 0.
                        if (transacaoid == "INV-EST")
                        {
                            sql = "SELECT TOP(1) sv.est10_saldofinal SaldoFinal FROM dbo.est10_saldosvolumes sv INNER JOIN dbo.est09_volumes ev ON ev.est09_id = sv.est09_id " +
                               "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = ev.est01_id " +
                               $"WHERE ee.prd01_id = {produtoid} " +
                               "AND ev.est01_id = @estoqueid AND ev.est09_id = @volumeid " +
                               $"AND CAST(sv.est10_data AS DATE) <= '{data:yyyy-MM-dd}' " +
                               $"AND sv.est10_partida = 0 ORDER BY sv.est10_data DESC;";
                        }
                        else
                        {
                            // "AJE-EST" with a volume uses the volume's current available
                            // quantity.
                            sql = "SELECT ev.est09_quantidadedisponivel FROM est09_volumes ev " +
                                  "WHERE ev.est09_id = @volumeid";
                        }
                    }
                    else
                    {
                        if (transacaoid == "INV-EST")
                        {
                            // "INV-EST" without a volume uses the latest stock balance dated on or
                            // before data, among rows with est03_partida 0.
                            sql = "SELECT TOP(1) es.est03_saldofinal SaldoFinal FROM dbo.est03_saldos es " +
                                $"WHERE es.prd01_id = {produtoid} " +
                                "AND es.est01_id = @estoqueid " +
                                $"AND CAST(es.est03_data AS DATE) <= '{data:yyyy-MM-dd}' " +
                                $"AND es.est03_partida = 0 " +
                                $"ORDER BY es.est03_data DESC;";
                        }
                        else
                        {
                            // "AJE-EST" without a volume uses the current physical quantity for
                            // the product in that stock.
                            sql = "SELECT rp.rel05_quantidadefisica FROM rel05_prd01xest01 rp WHERE " +
                                $"rp.prd01_id = {produtoid} " +
                                "AND rp.est01_id = @estoqueid";
                        }
                    }

                    // If no balance row is found, the balance is taken as 0, so the movement
                    // quantity equals the counted amount.
                    // A reversal restores the quantity stored on the movement being reversed.
                    quantidade = estorno
                        ? QueryFirstOrDefault<decimal>("SELECT em.est02_quantidade FROM est02_movimentacoes em WHERE em.est02_id = @movid", new { movid = verificacao.Item1 })
                        : Math.Abs(QueryFirstOrDefault<decimal>(sql, new { estoqueid, volumeid }) - quantidade);
                }
            }

            // Example history: "ESTORNO POR REPROCESSAMENTO - Venda". origemid becomes the
            // original movement's id, so the new row points back to it.
            if (estorno)
            {
                historico = "ESTORNO " + (reprocessar ? "POR REPROCESSAMENTO" : "") + " - " + historico;
                origemid = verificacao.Item1.ToString();

                transacaoacao = transacaoacao == "S" ? "E" : "S";
                transacaoid = "EST-ETO";

                // The original row is flagged as reversed, with the database's current time and
                // UserId, before the opposite row is inserted.
                var sqlON = "UPDATE est02_movimentacoes SET est02_estornado = 1 ,est02_dataestorno = GETDATE() " +
                            $",seg02_usuarioestornoid = '{UserId}' " +
                            $"WHERE est02_id = {verificacao.Item1}";

                ExecuteSqlCommand(sqlON);
            }

            // Every inserted row starts as not reversed; the volume column is NULL when no volume
            // is given.
            var sql2 = "INSERT INTO est02_movimentacoes (est02_data , est02_estornado, est01_id , est02_historico , sis06_id , est02_origemid , prd01_id , est02_quantidade , est02_tipo , est09_id) " +
                       $"VALUES ('{data.ToSqlDateString()}', 0, @estoqueid, @historico, @transacaoid, @origemid" +
                       $", {produtoid}" +
                       $", {quantidade.ToSql()}" +
                       $", @transacaoacao, {(!string.IsNullOrEmpty(volumeid) ? "@volumeid" : "NULL")})";

            ExecuteSqlCommand(sql2, CommandType.Text, new DynamicParameters(new { estoqueid, historico, transacaoid, origemid, transacaoacao, volumeid }));
        }

        /// <summary>
        /// Lists only top-level product groups (prd03_grupoid IS NULL), each with its product type
        /// name.
        /// </summary>
        public ODataSource<ProdutoGrupoList> ODataList(ODataQueryOptions<ProdutoGrupoList> options)
        {
            var select = "SELECT pg.prd03_id AS Id "
                            + ",pg.prd03_descricao AS Descricao "
                            + ",tp.tip04_nome AS Tipo "
                            + "FROM prd03_grupos pg "
                            + "INNER JOIN tip04_produtos tp ON tp.tip04_id = pg.tip04_id "
                            + "WHERE pg.prd03_grupoid IS NULL";

            return ToODataSource<ProdutoGrupoList>(select, options);
        }
    }
}
