/*
 * Reads and rewrites a company's stock inventory data. The read side lists years, months, days and
 * stocks that have balance rows, builds per-date and per-stock totals, and returns the item lists
 * shown for an inventory date. Almost all of it is SQL text assembled in the methods and run
 * through the base class helpers Query, QueryFirstOrDefault, ExecuteSqlCommand and ToODataSource,
 * with QueryInventario and QueryInventarioDetalhes producing the largest item queries. AddOrUpdate
 * takes an edited InventarioDados and, for each changed item, either records an inventory
 * adjustment through EstoqueAjustesRepository or overwrites that day's movement and balance rows,
 * then deletes the day's balances for removed items. GerarNovoSaldoEstoque saves a zero-quantity
 * adjustment for every inventoried product at a balance date found relative to the given one. Fuel
 * products are handled through volumes (est09/est10), and other products through per-stock
 * balances (est03).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFLibrary;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.Estoques
{
    /// <summary>
    /// Typed on SaldoEstoque, but most reads and writes build their own SQL. Several methods treat
    /// an estoqueId of "%" as all stocks of the company.
    /// </summary>
    public class InventarioRepository : RepositoryBase<SaldoEstoque>
    {
        public InventarioRepository() : base(null)
        {
        }

        #region Methods
        /// <summary>
        /// Records a manual inventory change as an AjusteEstoque flagged Inventario, with the
        /// previous balance and cost next to the new values. It then writes the new sale price into
        /// the company's rel09 row. AddOrUpdate uses it for items not marked SomentePartida. No
        /// explicit transaction is opened here, unlike the Partida and delete paths.
        /// </summary>
        private bool AtualizaValoresInventario(
            DateTime data,
            Guid empresaId,
            Guid estoqueid,
            int produtoid,
            decimal customedio,
            decimal quantidade,
            decimal valorvenda,
            Guid? volumeid = null)
        {
            // Busca o saldo do produto no período
            string querySaldo = string.Format("SELECT dbo.FN_SaldoEstoqueIndividual('{0}', '{1}', {2},'{3:yyyy-MM-dd}', {4}) ", empresaId, volumeid ?? estoqueid, produtoid, data, volumeid.HasValue ? 1 : 0);
            // When volumeid is given, it replaces estoqueid as the second function argument and
            // the last argument becomes 1; otherwise the last argument is 0. A null result is
            // taken as a balance of 0.
            decimal saldo = QueryFirstOrDefault<decimal?>(querySaldo) ?? 0;

            // Busca o custo do produto no período
            string queryCusto = "SELECT TOP (1) prd05_custofinal FROM prd05_custos WHERE ";
            queryCusto += string.Format("prd01_id = {0} AND ", produtoid);
            queryCusto += string.Format("ent01_empresaid = '{0}' AND ", empresaId);
            // The CAST to DATE drops the time, so a cost moved later on the inventory day still
            // qualifies. A missing row gives a cost of 0 through the ?? 0.
            queryCusto += string.Format("CAST(prd05_datamovimento AS DATE) <= '{0:yyyy-MM-dd}' ", data);
            decimal custo = QueryFirstOrDefault<decimal?>(queryCusto) ?? 0;

            // Efetua o ajuste no inventario
            string query;
            // The adjustment goes through a separate EstoqueAjustesRepository that is not given
            // this repository's context, and the using disposes it. QuantidadeAnterior and
            // CustoAnterior come from the two lookups above.
            using(EstoqueAjustesRepository repository = new EstoqueAjustesRepository())
                repository.AddOrUpdate(new AjusteEstoque
                {
                    Data = data,
                    EmpresaId = empresaId,
                    Inventario = true,
                    Justificativa = string.Format("Alteração manual no inventário pelo estoque em {0:dd/MM/yyyy HH:mm}", data),
                    Produtos = new List<AjusteEstoqueProduto>() { new AjusteEstoqueProduto()
                    {
                        // Quantidade rule: when the new quantity is 0 and the current balance is
                        // negative, the absolute balance is sent instead. For example, saldo -4
                        // with quantidade 0 gives Quantidade 4, while saldo 3 with quantidade 0
                        // keeps 0. VolumeId stays null for non-fuel items.
                        CustoAnterior = custo,
                        Custo = customedio,
                        EstoqueId = estoqueid,
                        PrecoVenda = valorvenda,
                        ProdutoId = produtoid,
                        Quantidade = quantidade == 0 && saldo < 0 ? Math.Abs(saldo) : quantidade,
                        QuantidadeAnterior = saldo,
                        VolumeId = volumeid,
                    }},
                    UsuarioId = this.UserId.Value,
                });

            // Sets the sale price on every rel09 row for this company and product. The decimal is
            // formatted by the current culture, so a comma separator is turned into a dot before
            // the CAST; for example, 12,5 becomes 12.5.
            query = "UPDATE rel09_prd01xent01 SET ";
            query += string.Format("rel09_precovenda = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9)) ", valorvenda);
            query += "WHERE ";
            query += string.Format("ent01_empresaid ='{0}' ", empresaId);
            query += string.Format("AND prd01_id = {0}", produtoid);
            ExecuteSqlCommand(query, CommandType.Text);
            // Saves whatever this repository's context is tracking. The method returns true
            // whenever nothing throws, so callers never receive false.
            ModelContext.SaveChanges();
            return true;
        }
        /// <summary>
        /// Overwrites the day's data instead of recording an adjustment. It changes the movement
        /// quantity, the balance's final value and entries, the volume balance when volumeid is
        /// set, and adds a new cost when customedio is positive. Everything runs in one transaction
        /// on ModelContext, committed at the end or rolled back on any exception, which is then
        /// rethrown unchanged.
        /// </summary>
        private bool AtualizaValoresInventarioPartida(
            DateTime data,
            Guid empresaId,
            Guid estoqueId,
            int produtoid,
            decimal customedio,
            decimal quantidade,
            Guid? volumeid = null)
        {
            using (DbContextTransaction transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    string query;

                    // Efetua o update na movimentação
                    query = "UPDATE est02_movimentacoes SET ";
                    // Every movement row for this stock, product and date receives the same
                    // quantity. The comma-to-dot REPLACE lets a culture-formatted decimal be cast,
                    // as in the price update of the adjustment path.
                    query += string.Format("est02_quantidade = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9)) ", quantidade);
                    query += "WHERE ";
                    query += string.Format("est01_id = '{0}' ", estoqueId);
                    query += "AND est02_data = '" + data.ToSqlDateString() + "' ";
                    query += string.Format("AND prd01_id = {0}", produtoid);
                    ExecuteSqlCommand(query, CommandType.Text);

                    // Efetua o update no saldo todo do dia do produto no estoque
                    query = "UPDATE est03_saldos SET ";
                    // Final balance and total entries both take the new quantity; for example,
                    // quantidade 50 gives est03_saldofinal 50 and est03_totalentradas 50 for that
                    // day.
                    query += string.Format("est03_saldofinal = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9))", quantidade);
                    query += string.Format(",est03_totalentradas = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9)) ", quantidade);
                    query += "WHERE ";
                    query += string.Format("est01_id = '{0}' ", estoqueId);
                    query += "AND est03_data = '" + data.ToSqlDateString() + "' ";
                    query += string.Format("AND prd01_id = {0}", produtoid);
                    ExecuteSqlCommand(query, CommandType.Text);
                    if (volumeid.HasValue)
                    {
                        // Efetua o update no saldo do volme caso existe
                        query = "UPDATE est10_saldosvolumes SET ";
                        query += string.Format("est10_saldofinal = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9))", quantidade);
                        query += string.Format(",est10_totalentradas = CAST(REPLACE('{0}',',','.') AS DECIMAL(18, 9)) ", quantidade);
                        query += "WHERE ";
                        // The volume balance is matched by volume and date only. The product is
                        // not part of this condition because the volume row is identified by
                        // est09_id.
                        query += string.Format("est09_id = '{0}' ", volumeid);
                        query += "AND est10_data = '" + data.ToSqlDateString() + "' ";
                        ExecuteSqlCommand(query, CommandType.Text);
                    }

                    // Insere o novo custo na data
                    if (customedio > 0)
                        using (ProdutosCustosRepository repository = new ProdutosCustosRepository(ModelContext))
                        {
                            // Reads origin id, origin and history from one movement row of this
                            // stock, product and date, so the new cost row points at the same
                            // movement. The cost repository was given ModelContext, the context
                            // whose transaction is open.
                            query = "SELECT TOP (1) est02_origemid,sis06_id,est02_historico FROM est02_movimentacoes WHERE ";
                            query += string.Format("est01_id = '{0}' ", estoqueId);
                            query += "AND est02_data = '" + data.ToSqlDateString() + "' ";
                            query += string.Format("AND prd01_id = {0}", produtoid);
                            var movi = QueryFirstOrDefault<(string origemId, string origem, string historico)>(query);

                            // No cost is recorded when the lookup yields a null origem, for
                            // example when no matching movement row exists. The cost row carries
                            // the new inventory quantity and the date part of data.
                            if (movi.origem != null)
                                repository.MovimentaCusto(new ProdutoCusto()
                                {
                                    CustoReal = customedio,
                                    DataMovimento = data.Date,
                                    EmpresaId = empresaId,
                                    Historico = movi.historico,
                                    Origem = movi.origem,
                                    OrigemId = movi.origemId,
                                    ProdutoId = produtoid,
                                    Quantidade = quantidade,
                                }, true);
                        }
                    // Reached only after every statement above succeeded; any exception goes to
                    // the Rollback below instead.
                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Removes one product's balance row for one stock and day, inside its own transaction.
        /// Only est03_saldos is touched, so movements and volume balances for that day stay as they
        /// are. AddOrUpdate calls it for items flagged Excluido.
        /// </summary>
        private bool ExcluiValoresInventario(
            DateTime data,
            Guid estoqueId,
            int produtoId)
        {
            using (DbContextTransaction transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    string query;

                    // Exclui o saldo do dia do produto no estoque
                    query = "DELETE FROM est03_saldos WHERE ";
                    query += string.Format("est01_id = '{0}' ", estoqueId);
                    query += "AND est03_data = '" + data.ToSqlDateString() + "' ";
                    query += string.Format("AND prd01_id = {0}", produtoId);
                    ExecuteSqlCommand(query, CommandType.Text);

                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Applies an edited inventory in two passes: first items flagged Alterado, then items
        /// flagged Excluido. Each changed item goes through the adjustment path, or through the
        /// direct overwrite path when SomentePartida is set. No transaction spans the loop, and the
        /// Partida and delete paths each commit their own, so an exception leaves earlier items in
        /// place.
        /// </summary>
        public bool AddOrUpdate(InventarioDados entity)
        {
            try
            {
                // DateTime.Parse reads entity.Data with the current culture. GetEstoqueInventario
                // fills Data as dd/MM/yyyy.
                foreach (var item in entity.Itens.Where(i => i.Alterado))
                {
                    // Altera os itens individuais
                    if (entity.EstoqueId == "%")
                    {
                        // In "%" mode the values live in the item's per-stock entries, and only
                        // entries flagged Alterado are applied, each with its own stock id.
                        // Company id and the Combustivel flag come from the parent item. For fuel
                        // items, EstoqueVolumeId must parse as a Guid, or Guid.Parse throws and
                        // the whole call fails.
                        foreach (var subItem in item.Estoques.Where(i => i.Alterado))
                        {
                            if (!subItem.SomentePartida)
                                AtualizaValoresInventario(
                                        DateTime.Parse(entity.Data),
                                        Guid.Parse(item.EmpresaId),
                                        Guid.Parse(subItem.EstoqueId),
                                        subItem.ProdutoId,
                                        subItem.CustoMedio,
                                        subItem.Quantidade,
                                        subItem.ValorVenda,
                                        item.Combustivel ? (Guid?)Guid.Parse(subItem.EstoqueVolumeId) : null);
                            else
                                AtualizaValoresInventarioPartida(
                                        DateTime.Parse(entity.Data),
                                        Guid.Parse(item.EmpresaId),
                                        Guid.Parse(subItem.EstoqueId),
                                        subItem.ProdutoId,
                                        subItem.CustoMedio,
                                        subItem.Quantidade,
                                        item.Combustivel ? (Guid?)Guid.Parse(subItem.EstoqueVolumeId) : null);
                        }

                        // Skips the item-level call below. When QueryInventario loads an item in
                        // this mode, its EstoqueId is the literal '%', which would not parse as a
                        // Guid.
                        continue;
                    }
                    // Single-stock mode: the item itself carries the stock, product and new
                    // values.
                    if (!item.SomentePartida)
                        AtualizaValoresInventario(
                            DateTime.Parse(entity.Data),
                            Guid.Parse(item.EmpresaId),
                            Guid.Parse(item.EstoqueId),
                            item.ProdutoId,
                            item.CustoMedio,
                            item.Quantidade,
                            item.ValorVenda,
                            item.Combustivel ? (Guid?)Guid.Parse(item.EstoqueVolumeId) : null);
                    else
                        AtualizaValoresInventarioPartida(
                            DateTime.Parse(entity.Data),
                            Guid.Parse(item.EmpresaId),
                            Guid.Parse(item.EstoqueId),
                            item.ProdutoId,
                            item.CustoMedio,
                            item.Quantidade,
                            item.Combustivel ? (Guid?)Guid.Parse(item.EstoqueVolumeId) : null);
                }

                // Deletions run only after all updates. In "%" mode every per-stock entry of the
                // item is removed, whatever the entry's own flags; otherwise only the item's own
                // stock is removed. For example, an item with entries for two stocks deletes two
                // balance rows.
                foreach (var item in entity.Itens.Where(i => i.Excluido))
                    foreach (var estoqueId in entity.EstoqueId == "%" ? item.Estoques.Select(e => e.EstoqueId) : new[] { item.EstoqueId })
                        ExcluiValoresInventario(DateTime.Parse(entity.Data), Guid.Parse(estoqueId), item.ProdutoId);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including Guid or date parse errors, is rethrown as a plain
                // Exception carrying the FullMessageException text. The original exception is not
                // attached as its inner exception.
                throw new Exception(ex.FullMessageException());
            }
        }
        /// <summary>
        /// Saves a zero-quantity inventory adjustment for each inventoried product of the company,
        /// at a balance date found relative to dataMovimento. tipo chooses the search: 0 or 1 find
        /// the latest date on or before it, 2 the latest strictly before, 3 the earliest strictly
        /// after, and any other value the same date. The found date drives QueryInventario, while
        /// the adjustment itself is dated dataMovimento. Returns false when no entries result.
        /// </summary>
        public bool GerarNovoSaldoEstoque(string empresaId, string dataMovimento, int tipo, bool partida, int tipoProdutoId, string estoqueId = "")
        {
            string querySignalDate = "=";
            string querySortingDate = "DESC";

            // LESS THAN OR EQUAL
            if (tipo.Equals(0) || tipo.Equals(1))
            {
                querySignalDate = "<=";
                querySortingDate = "DESC";
            }
            // LESS THAN
            if (tipo.Equals(2))
            {
                querySignalDate = "<";
                querySortingDate = "DESC";
            }
            // GREATER THAN
            if (tipo.Equals(3))
            {
                querySignalDate = ">";
                querySortingDate = "ASC";
            }

            // Style 103 reads @DataMovimento as dd/mm/yyyy. Example with tipo 2: given balances
            // two and five days before dataMovimento, '<' sorted DESC returns the one from two
            // days before.
            string queryDataMovimento = $"SELECT TOP 1 CONVERT(DATE, est03_data) FROM dbo.est03_saldos WHERE CONVERT(DATE, est03_data, 103) {querySignalDate} CONVERT(DATE, @DataMovimento, 103) ";

            // Only a specific stock narrows this search; "%" or an empty estoqueId search every
            // row of est03_saldos.
            if (estoqueId != "%" && !string.IsNullOrEmpty(estoqueId))
            {
                queryDataMovimento += "AND est01_id = @EstoqueId ";
            }

            queryDataMovimento += $"ORDER BY est03_data {querySortingDate}";

            var dataMovimentoResult = Query<DateTime?>(queryDataMovimento, new { DataMovimento = dataMovimento, EstoqueId = estoqueId }).FirstOrDefault();

            // When no balance date matches, dataMovimento itself is used, parsed with the current
            // culture.
            if (dataMovimentoResult == null)
                dataMovimentoResult = DateTime.Parse(dataMovimento);

            // The date goes to QueryInventario as yyyy-MM-dd, which QueryInventario parses again.
            var queryInventario = QueryInventario(empresaId, dataMovimentoResult.Value.ToString("yyyy-MM-dd"), estoqueId, tipoProdutoId);

            var listaItens = Query<InventariosItens>(queryInventario, new { EmpresaId = empresaId, EstoqueId = estoqueId }).ToList();

            List<AjusteEstoqueProduto> produtos = new List<AjusteEstoqueProduto>();
            foreach (var item in listaItens)
            {
                // An item without a stock id stops the whole generation before anything is saved,
                // because the adjustment is written only after this loop.
                if (string.IsNullOrEmpty(item.EstoqueId))
                {
                    throw new Exception("Estoque não identificado!");
                }
                // Items of TipoProdutoId 1 get one entry per volume of their stock, so a stock
                // with no volumes adds nothing for that item. In every entry, CustoAnterior and
                // Custo both take the current average cost, and both quantities are zero.
                if (item.TipoProdutoId == 1)
                {
                    var estoqueGuid = Guid.Parse(item.EstoqueId);
                    foreach (var estoqueVolume in ModelContext.EstoqueVolume.Where(e => e.EstoqueId == estoqueGuid))
                    {
                        produtos.Add(new AjusteEstoqueProduto
                        {
                            CustoAnterior = item.CustoMedio,
                            Custo = item.CustoMedio,
                            EstoqueId = Guid.Parse(item.EstoqueId),
                            PrecoVenda = item.ValorVenda,
                            ProdutoId = item.ProdutoId,
                            Quantidade = decimal.Zero,
                            QuantidadeAnterior = decimal.Zero,
                            VolumeId = estoqueVolume.Id,
                        });
                    }
                }
                else
                {
                    // Other product types get a single entry per item, without a VolumeId.
                    produtos.Add(new AjusteEstoqueProduto
                    {
                        CustoAnterior = item.CustoMedio,
                        Custo = item.CustoMedio,
                        EstoqueId = Guid.Parse(item.EstoqueId),
                        PrecoVenda = item.ValorVenda,
                        ProdutoId = item.ProdutoId,
                        Quantidade = decimal.Zero,
                        QuantidadeAnterior = decimal.Zero,
                    });
                }
            }

            // An adjustment is saved only when at least one entry was built; it is typed "N" and
            // carries the partida flag. Its justification shows the balance date found above,
            // which can differ from the Data field.
            if (produtos.Any())
            {
                using (EstoqueAjustesRepository repository = new EstoqueAjustesRepository())
                    repository.AddOrUpdate(new AjusteEstoque
                    {
                        Data = DateTime.Parse(dataMovimento),
                        EmpresaId = Guid.Parse(empresaId),
                        Inventario = true,
                        Justificativa = $"Inventario gerado manual pelo estoque do dia {dataMovimentoResult.Value:dd/MM/yyyy HH:mm}",
                        Produtos = produtos,
                        Tipo = "N",
                        Partida = partida,
                        UsuarioId = this.UserId.Value,
                    });
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lists the years that have balance rows for the company, as Id and Descricao pairs.
        /// tipoProdutoId "2" limits the list to stocks with est01_combustivel 0, and any other
        /// value to stocks with 1. Unless estoqueId is "%", it must parse as a Guid other than
        /// Guid.Empty, or an exception is thrown. A null or 0 mes leaves months unfiltered, and
        /// DISTINCT folds the per-date groups into one row per year.
        /// </summary>
        public object GetAnosComMovimentacao(string empresaId, string estoqueId, int? mes = null, string tipoProdutoId = "2")
        {
            string query = "SELECT DISTINCT YEAR(se.est03_data) AS Id ";
            query += ",dbo.FN_CapitalizeFirstLetter(FORMAT(se.est03_data, 'yyyy', 'pt-br')) AS Descricao ";
            query += "FROM dbo.est03_saldos se INNER JOIN dbo.est01_estoques es ON es.est01_id = se.est01_id ";
            query += "WHERE es.ent01_empresaid = @EmpresaId ";
            query += $"AND es.est01_combustivel = {(tipoProdutoId == "2" ? 0 : 1)} ";

            if (estoqueId != "%")
            {
                var estoqueGuid = Guid.Parse(estoqueId);
                if (estoqueGuid == Guid.Empty)
                    throw new Exception("ID do estoque é inválido!");
                query += $" AND se.est01_id = '{estoqueGuid}' ";
            }
            if (mes.HasValue && mes.Value != 0)
            {
                query += $" AND MONTH(se.est03_data) = {mes} ";
            }
            query += "GROUP BY se.est03_data ORDER BY Id";

            return Query<object>(query, new { EmpresaId = empresaId });
        }
        /// <summary>
        /// Builds a day list for one month: a leading "%" / "Especificar..." entry, then every day
        /// up to today that has no balance row. The balance lookup has no company condition;
        /// estoqueId "%" checks all stocks, and any other value checks only that stock.
        /// </summary>
        public object GetDiasSemMovimentacao(string estoqueId, int ano, int mes)
        {
            string query = "DECLARE @formatDate VARCHAR(10) = 'dd/MM/yyyy'; ";
            query += "SELECT DISTINCT FORMAT(se.est03_data, @formatDate) AS Id,";
            query += "FORMAT(se.est03_data, @formatDate) AS Descricao ";
            query += " FROM dbo.est03_saldos se ";
            query += " INNER JOIN dbo.est01_estoques es ON es.est01_id = se.est01_id ";
            query += "WHERE ";
            query += $"MONTH(se.est03_data) = {mes} ";
            query += $"AND YEAR(se.est03_data) = {ano} ";

            if (estoqueId != "%")
            {
                query += " AND es.est01_id = @EstoqueId ";
            }

            var listaMovimentados = Query(query, new { EstoqueId = estoqueId }).ToList();

            // DaysInMonth throws ArgumentOutOfRangeException when mes is outside 1 to 12 or ano is
            // out of range.
            var totalDiasNoMes = DateTime.DaysInMonth(ano, mes);

            var diasDoMes = new List<object>();

            // Index 0 produces the placeholder entry, so the loop runs totalDiasNoMes + 1 times
            // and i matches the day number from 1 on.
            for (int i = 0; i <= totalDiasNoMes; i++)
            {
                if (i == 0)
                {
                    diasDoMes.Add(new
                    {
                        Id = "%",
                        Descricao = "Especificar..."
                    });
                }
                else
                {
                    // The generated text must equal the SQL FORMAT(..., 'dd/MM/yyyy') Id character
                    // for character to be recognised as having a balance; for example, i 5 and mes
                    // 3 give "05/03/" followed by the year.
                    string diaGerado = $"{i.ToString().PadLeft(2, '0')}/{mes.ToString().PadLeft(2, '0')}/{ano}";
                    if (!listaMovimentados.Where(d => d.Id == diaGerado).Any())
                    {
                        // Days after today are left out. Today itself is kept, because both sides
                        // are midnight values.
                        if (new DateTime(ano, mes, i) <= DateTime.Today)
                        {
                            diasDoMes.Add(new
                            {
                                Id = diaGerado,
                                Descricao = diaGerado
                            });
                        }
                    }
                }
            }

            return diasDoMes;
        }
        public object GetEstoquesComMovimentacao(string empresaId, string tipoProduto = "2")
        {
            string query;

            if (tipoProduto == "1")
            {
                query = "SELECT '%' AS Id ";
                query += ",'TODOS' AS Descricao ";
                query += "UNION SELECT DISTINCT LOWER(ee.est01_id) AS Id";
                query += ",UPPER(ee.est01_descricao) AS Descricao ";
                query += "FROM dbo.est10_saldosvolumes se ";
                query += "INNER JOIN dbo.est09_volumes ev ON ev.est09_id = se.est09_id ";
                query += "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = ev.est01_id ";
                query += "WHERE ee.ent01_empresaid = @EmpresaId ";
                query += "AND ee.est01_combustivel = 1 ";
            }
            else
            {
                query = "SELECT '%' AS Id ";
                query += ",'TODOS' AS Descricao ";
                query += "UNION SELECT DISTINCT LOWER(se.est01_id) AS Id";
                query += ",UPPER(es.est01_descricao) AS Descricao ";
                query += "FROM dbo.est03_saldos se ";
                query += "INNER JOIN dbo.est01_estoques es ON es.est01_id = se.est01_id ";
                query += "WHERE es.ent01_empresaid = @EmpresaId ";
                query += "AND es.est01_combustivel = 0 ";
            }

            return Query<object>(query, new { EmpresaId = empresaId });
        }
        /// <summary>
        /// Loads the inventory view for one date: header fields come from the parsed date and items
        /// from QueryInventario. The totals start from zero counted; for example, three items whose
        /// quantity times cost add up to 17.456 give "0 / 3" and a value ending in 17.46, formatted
        /// by the current culture. With no items, the totals stay unset.
        /// </summary>
        public object GetEstoqueInventario(string empresaId, string data, string estoqueId, int tipoProdutoId)
        {
            var date = DateTime.Parse(data);

            var inventario = new InventarioDados()
            {
                Id = date.ToString("dd/MM/yyyy"),
                Data = date.ToString("dd/MM/yyyy"),
                EstoqueId = estoqueId,
            };

            var query = QueryInventario(empresaId, data, estoqueId, tipoProdutoId);
            inventario.Itens = Query<InventariosItens>(query, new { EmpresaId = empresaId, EstoqueId = estoqueId }).ToList();
            if (inventario.Itens.Count > 0)
            {
                inventario.EstoqueDescricao = estoqueId == "%" ? "TODOS" : inventario?.Itens.FirstOrDefault()?.EstoqueDescricao;
                inventario.Quantidade = string.Format("0 / {0}", inventario?.Itens.Count);
                inventario.ValorEstoque = string.Format("R$ 0,00 / R$ {0}", Math.Round((inventario?.Itens.Sum(s => s.Quantidade * s.CustoMedio)).Value, 2));
            }
            return inventario;
        }
        /// <summary>
        /// Month counterpart of GetAnosComMovimentacao. Id is the month number and Descricao its
        /// pt-br name with a capital first letter. A null or 0 ano leaves years unfiltered.
        /// </summary>
        public object GetMesesComMovimentacao(string empresaId, string estoqueId, int? ano = null, string tipoProdutoId = "2")
        {
            string query = "SELECT DISTINCT MONTH(se.est03_data) AS Id ";
            query += ",dbo.FN_CapitalizeFirstLetter(FORMAT(se.est03_data, 'MMMM', 'pt-br')) AS Descricao ";
            query += "FROM dbo.est03_saldos se INNER JOIN dbo.est01_estoques es ON es.est01_id = se.est01_id ";
            query += "WHERE es.ent01_empresaid = @EmpresaId ";
            query += $"AND es.est01_combustivel = {(tipoProdutoId == "2" ? 0 : 1)} ";

            if (estoqueId != "%")
            {
                var estoqueGuid = Guid.Parse(estoqueId);
                if (estoqueGuid == Guid.Empty)
                    throw new Exception("ID do estoque é inválido!");
                query += $" AND se.est01_id = '{estoqueGuid}' ";
            }
            if (ano.HasValue && ano.Value != 0)
            {
                query += $" AND YEAR(se.est03_data) = {ano} ";
            }
            query += "GROUP BY se.est03_data ORDER BY Id";

            return Query<object>(query, new { EmpresaId = empresaId });
        }
        /// <summary>
        /// Per-day inventory totals for a company in one month, with empty mes or ano defaulting to
        /// the current month and year. tipoProdutoId "2" reads est03 balances of non-fuel stocks
        /// whose group has prd03_movimentainventario = 1, and Quantidade counts balance rows. Any
        /// other value reads fuel volume balances, and Quantidade is their summed final balance.
        /// Only dates up to today are returned, newest first, with amounts preformatted by FORMAT
        /// 'N' pt-br.
        /// </summary>
        public List<SaldoEstoqueList> GetMovimentacoesInventario(string empresaid, string ano = "", string mes = "", string tipoProdutoId = "2")
        {
            if (string.IsNullOrEmpty(mes))
                mes = DateTime.Now.Month.ToString();
            if (string.IsNullOrEmpty(ano))
                ano = DateTime.Now.Year.ToString();

            string query;
            if (tipoProdutoId == "2")
            {
                query = "SELECT  ";
                query += "FORMAT (sl.est03_data, 'dd/MM/yyyy') AS Id ";
                query += ",COUNT (sl.est03_saldofinal) AS Quantidade ";
                query += ",FORMAT (SUM (dbo.FN_CustoAtualProduto (ee.ent01_empresaid, sl.prd01_id, sl.est03_data)), 'N', 'pt-br') AS Custo ";
                query += "  ,FORMAT (SUM (dbo.FN_CustoAtualProduto (ee.ent01_empresaid, sl.prd01_id, sl.est03_data) * (sl.est03_saldofinal)), 'N', 'pt-br') AS ValorEstoque ";
                query += ",0 AS TipoProdutoId ";
                query += "FROM dbo.est01_estoques ee ";
                query += "INNER JOIN dbo.est03_saldos sl ON sl.est01_id = ee.est01_id ";
                query += "INNER JOIN dbo.prd01_produtos pr ON pr.prd01_id = sl.prd01_id ";
                query += "INNER JOIN dbo.prd03_grupos gr ON gr.prd03_id = pr.prd03_id ";
                query += "WHERE (ee.ent01_empresaid = @EmpresaId) ";
                query += "AND (MONTH (sl.est03_data) = @Mes) ";
                query += "AND (YEAR (sl.est03_data) = @Ano) ";
                query += "AND (ee.est01_combustivel = 0) AND (gr.prd03_movimentainventario = 1) ";
                // Today's date is written into the SQL text; the company, month and year are bound
                // from the anonymous object below.
                query += $"AND (CAST(sl.est03_data AS DATE) <= '{DateTime.Now:yyyy-MM-dd}') ";
                query += "GROUP BY sl.est03_data ,ee.est01_combustivel ";
                query += "ORDER BY sl.est03_data DESC; ";
            }
            else
            {
                query = "SELECT FORMAT (sc.est10_data, 'dd/MM/yyyy') AS Id ";
                query += ",FORMAT (CAST(SUM (sc.est10_saldofinal) AS DECIMAL(18, 9)), 'N', 'pt-br') AS Quantidade ";
                query += ",FORMAT (SUM (dbo.FN_CustoAtualProduto (ee.ent01_empresaid, ee.prd01_id, sc.est10_data)),'N', 'pt-br') AS Custo ";
                query += ",FORMAT (SUM (dbo.FN_CustoAtualProduto (ee.ent01_empresaid, ee.prd01_id, sc.est10_data) * (sc.est10_saldofinal)), 'N', 'pt-br') AS ValorEstoque ";
                query += ",1 AS TipoProdutoId ";
                query += "FROM dbo.est01_estoques ee ";
                query += "INNER JOIN dbo.est09_volumes ev ON ev.est01_id = ee.est01_id ";
                query += "INNER JOIN dbo.est10_saldosvolumes sc ON sc.est09_id = ev.est09_id ";
                query += "WHERE (ee.ent01_empresaid = @EmpresaId) ";
                query += "AND (MONTH (sc.est10_data) = @Mes) ";
                query += "AND (YEAR (sc.est10_data) = @Ano) ";
                query += "AND (ee.est01_combustivel = 1) ";
                query += $"AND (CAST(sc.est10_data AS DATE) <= '{DateTime.Now:yyyy-MM-dd}') ";
                query += "GROUP BY sc.est10_data ,ee.est01_combustivel ";
                query += "ORDER BY sc.est10_data DESC;";
            }

            return Query<SaldoEstoqueList>(query, new { EmpresaId = empresaid, Mes = mes, Ano = ano }).ToList();
        }
        /// <summary>
        /// Per-day, per-stock form of GetMovimentacoesInventario. A fuel stock is joined to its
        /// volumes, so it yields one row per volume with the summed volume balance, while other
        /// stocks count their balance rows. Values multiply FN_CustoAtualProduto at each balance
        /// date by the final balance.
        /// </summary>
        public List<SaldoEstoqueList> GetMovimentacoesInventarioPorEstoque(string empresaid, string ano = "", string estoqueId = "", string mes = "", string tipoProdutoId = "2")
        {
            if (string.IsNullOrEmpty(mes))
                mes = DateTime.Now.Month.ToString();
            if (string.IsNullOrEmpty(ano))
                ano = DateTime.Now.Year.ToString();

            string query = "DECLARE @formatDate VARCHAR(10) = 'dd/MM/yyyy'; ";
            query += "SELECT FORMAT(se.est03_data, @formatDate) AS Id ";
            query += ",LOWER(es.ent01_empresaid) AS EmpresaId ";
            query += ",LOWER(es.est01_id) AS EstoqueId ";
            query += ",CASE WHEN es.est01_combustivel = 1 THEN UPPER(CONCAT(RIGHT('00' + ev.est09_tanquenumero,2), ' - ', ev.est09_descricao)) ELSE UPPER(es.est01_descricao) END AS Estoque ";
            query += ",CASE WHEN es.est01_combustivel = 1 THEN FORMAT(CAST(SUM(sc.est10_saldofinal) AS DECIMAL(18,9)), 'N', 'pt-br') ELSE CAST(COUNT (se.est03_saldofinal) AS VARCHAR(10)) END AS Quantidade";
            query += ",FORMAT(SUM(dbo.FN_CustoAtualProduto(es.ent01_empresaid, pr.prd01_id, se.est03_data)), 'N', 'pt-br') AS Custo ";
            query += ",CASE WHEN es.est01_combustivel = 1 THEN FORMAT(SUM(dbo.FN_CustoAtualProduto(es.ent01_empresaid, pr.prd01_id, se.est03_data) * (sc.est10_saldofinal)), 'N', 'pt-br') ";
            query += "ELSE FORMAT(SUM(dbo.FN_CustoAtualProduto(es.ent01_empresaid, pr.prd01_id, se.est03_data) * (se.est03_saldofinal)), 'N', 'pt-br') END AS ValorEstoque ";
            query += ",es.est01_combustivel AS Combustivel ";
            query += "FROM ";
            query += "            dbo.est03_saldos AS se ";
            query += " INNER JOIN dbo.est01_estoques AS es ON es.est01_id = se.est01_id ";
            query += " INNER JOIN dbo.prd01_produtos AS pr ON pr.prd01_id = se.prd01_id ";
            query += " LEFT JOIN dbo.prd05_custos AS pc ON pc.prd01_id = pr.prd01_id ";
            query += "   AND pc.ent01_empresaid = es.ent01_empresaid ";
            query += "   AND CONVERT(VARCHAR(10), se.est03_data, 103) = CONVERT(VARCHAR(10), pc.prd05_datamovimento, 103)";
            query += " LEFT JOIN dbo.est09_volumes ev ON ev.est01_id = es.est01_id";
            query += " LEFT JOIN dbo.est10_saldosvolumes sc ON sc.est09_id = ev.est09_id AND sc.est10_data = se.est03_data";
            query += " WHERE es.ent01_empresaid = @EmpresaId";
            query += " AND MONTH(se.est03_data) = @Mes";
            query += " AND YEAR(se.est03_data) = @Ano";
            query += $" AND es.est01_combustivel = {(tipoProdutoId == "2" ? 0 : 1)} ";

            // Here estoqueId must be empty or a Guid string. "%" is not read as all stocks and
            // makes Guid.Parse throw.
            if (!String.IsNullOrEmpty(estoqueId))
            {
                var estoqueGuid = Guid.Parse(estoqueId);
                if (estoqueGuid == Guid.Empty)
                    throw new Exception("ID do Estoque é inválido!");
                query += $"AND se.est01_id = '{estoqueGuid}' ";
            }

            query += "GROUP BY  se.est03_data ";
            query += ",es.ent01_empresaid ";
            query += ",es.est01_id ";
            query += ",es.est01_descricao ";
            query += ",es.est01_combustivel,ev.est09_tanquenumero,ev.est09_descricao ";
            query += "ORDER BY se.est03_data DESC ";

            return Query<SaldoEstoqueList>(query, new { EmpresaId = empresaid, Mes = mes, Ano = ano }).ToList();
        }
        /// <summary>
        /// Lists, for one product, every stock holding it up to a date (and each volume for fuel
        /// stocks), with cost, quantity and value taken from the latest balance on or before that
        /// date. Each TOP (1) subquery ordered by date DESC picks that latest row, and ISNULL turns
        /// a missing one into 0. The INNER JOIN on rel09 keeps only stocks whose company has a
        /// price row for the product. Any tipoProdutoId other than 2 selects fuel stocks.
        /// </summary>
        public List<InventariosItemEstoques> GetMovimentacoesInventarioDosEstoquesPorData(string dataMovimentacao, string empresaId, string produtoId, int tipoProdutoId = 2, string estoqueId = "")
        {
            // Convert.ToDateTime reads the string with the current culture. The result is then
            // written into each date condition as yyyy-MM-dd.
            var dataMovimentacaoFormatada = Convert.ToDateTime(dataMovimentacao);

            string query = "";

            query += "SELECT  ";
            query += "LOWER (es.est01_id) AS EstoqueId ";
            query += ",LOWER (sc.est09_id) AS EstoqueVolumeId ";
            query += ",CASE WHEN es.est01_combustivel = 1 THEN UPPER (CONCAT (RIGHT ('00' + ev.est09_tanquenumero, 2), ' - ', ev.est09_descricao)) ELSE UPPER (es.est01_descricao) END AS EstoqueDescricao ";
            query += ",pr.prd01_id AS ProdutoId ";
            // The cost function receives @ProdutoId rather than the row's product. The two agree
            // because the outer WHERE keeps only pr.prd01_id = @ProdutoId.
            query += ",ISNULL((CASE WHEN es.est01_combustivel = 0 THEN (SELECT TOP (1) ";
            query += "                                                   dbo.FN_CustoAtualProduto(@EmpresaId, @ProdutoId, sq1.est03_data) FROM dbo.est03_saldos sq1  WHERE ";
            query += $"CAST(sq1.est03_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "AND sq1.prd01_id = pr.prd01_id ";
            query += "AND sq1.est01_id = es.est01_id  GROUP BY  sq1.est03_data,  sq1.prd01_id ORDER BY  sq1.est03_data DESC) ";
            query += "ELSE (SELECT TOP (1)            dbo.FN_CustoAtualProduto(@EmpresaId, @ProdutoId, sq2.est10_data) ";
            query += "FROM dbo.est10_saldosvolumes sq2 ";
            query += "INNER JOIN dbo.est09_volumes vl ON vl.est09_id = sq2.est09_id ";
            query += "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = vl.est01_id ";
            query += "WHERE ";
            query += $"CAST(sq2.est10_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "AND ee.prd01_id = pr.prd01_id ";
            query += "AND vl.est01_id = es.est01_id ";
            query += "GROUP BY  sq2.est10_data,  sq2.est09_id ";
            query += "ORDER BY  sq2.est10_data DESC) END), 0) AS CustoMedio ";
            query += ",ISNULL((CASE WHEN es.est01_combustivel = 0 THEN (SELECT TOP (1) SUM (sq1.est03_saldofinal)  FROM dbo.est03_saldos sq1  WHERE ";
            query += $"CAST(sq1.est03_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "AND sq1.prd01_id = pr.prd01_id ";
            query += "AND sq1.est01_id = es.est01_id  GROUP BY  sq1.est03_data,  sq1.prd01_id ORDER BY  sq1.est03_data DESC) ";
            // For fuel stocks, the quantity subquery also requires est01_saida = 1; the cost and
            // value subqueries do not apply this condition.
            query += "ELSE (SELECT TOP (1) SUM (sq2.est10_saldofinal) FROM dbo.est10_saldosvolumes sq2 ";
            query += "INNER JOIN dbo.est09_volumes vl ON vl.est09_id = sq2.est09_id  ";
            query += "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = vl.est01_id WHERE ";
            query += $"CAST(sq2.est10_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "AND ee.prd01_id = pr.prd01_id ";
            query += "AND vl.est01_id = es.est01_id ";
            query += "AND ee.est01_saida = 1 GROUP BY  sq2.est10_data,  sq2.est09_id ORDER BY  sq2.est10_data DESC) END), 0) AS Quantidade ";
            query += ",ISNULL( (CASE WHEN es.est01_combustivel = 0 THEN (SELECT TOP (1)  (dbo.FN_CustoAtualProduto(@EmpresaId, @ProdutoId, sq1.est03_data) * (sq1.est03_saldofinal))  ";
            query += "    FROM dbo.est03_saldos sq1  WHERE ";
            query += $"      CAST(sq1.est03_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "      AND sq1.prd01_id = pr.prd01_id ";
            query += "      AND sq1.est01_id = es.est01_id GROUP BY  sq1.est03_data,  sq1.prd01_id, sq1.est03_saldofinal ORDER BY  sq1.est03_data DESC ) ";
            query += "ELSE (SELECT TOP (1) (dbo.FN_CustoAtualProduto(@EmpresaId, @ProdutoId, sq2.est10_data) * (sq2.est10_saldofinal))  ";
            query += "FROM dbo.est10_saldosvolumes sq2 ";
            query += "INNER JOIN dbo.est09_volumes vl ON vl.est09_id = sq2.est09_id  ";
            query += "INNER JOIN dbo.est01_estoques ee ON ee.est01_id = vl.est01_id ";
            query += "  WHERE ";
            query += $"  CAST(sq2.est10_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += "  AND ee.prd01_id = pr.prd01_id ";
            query += "  AND vl.est01_id = es.est01_id ";
            query += "  GROUP BY  sq2.est10_data,  sq2.est09_id, sq2.est10_saldofinal ORDER BY  sq2.est10_data DESC) END), 0) AS ValorEstoque ";
            query += ",re.rel09_precovenda AS ValorVenda ";
            query += ",es.est01_combustivel AS Combustivel ";
            query += "FROM dbo.est03_saldos se ";
            query += "INNER JOIN dbo.prd01_produtos pr ON pr.prd01_id = se.prd01_id ";
            query += "INNER JOIN dbo.est01_estoques es ON es.est01_id = se.est01_id ";
            query += "INNER JOIN dbo.rel09_prd01xent01 re ON re.prd01_id = pr.prd01_id AND re.ent01_empresaid = es.ent01_empresaid ";
            query += "LEFT JOIN dbo.est09_volumes ev ON ev.est01_id = es.est01_id ";
            query += "LEFT JOIN dbo.est10_saldosvolumes sc ON sc.est09_id = ev.est09_id AND sc.est10_data = se.est03_data ";
            query += "WHERE ";
            query += $"CAST(se.est03_data AS DATE) <= '{dataMovimentacaoFormatada:yyyy-MM-dd}' ";
            query += $"  AND es.est01_combustivel = {(tipoProdutoId != 2 ? 1 : 0)} ";
            query += "  AND es.ent01_empresaid = @EmpresaId ";
            query += "  AND pr.prd01_id = @ProdutoId ";
            query += "GROUP BY es.est01_id ";
            query += ",  es.est01_combustivel ";
            query += ",  ev.est09_tanquenumero ";
            query += ",  ev.est09_descricao ";
            query += ",  sc.est09_id ";
            query += ",  es.est01_descricao ";
            query += ",  pr.prd01_id ";
            query += ",  re.rel09_precovenda; ";

            return Query<InventariosItemEstoques>(query, new { EmpresaId = empresaId, ProdutoId = produtoId }).ToList();
        }
        /// <summary>
        /// Runs QueryInventarioDetalhes for one company and date. empresaId must parse as a Guid
        /// and dataMovimentacao as a date, or an exception is thrown. A null produtoId returns all
        /// products, and no ORDER BY is added.
        /// </summary>
        public List<InventariosItemEstoques> GetDetalhesEstoques(string empresaId, string dataMovimentacao, int tipoProduto, int? produtoId)
        {
            string query = QueryInventarioDetalhes(Guid.Parse(empresaId), DateTime.Parse(dataMovimentacao), tipoProduto, produtoId);

            return Query<InventariosItemEstoques>(query).ToList();
        }
        /// <summary>
        /// Returns true when at least one balance row exists on the given date: est03 balances for
        /// non-fuel, and volume balances joined to their stock for fuel. estoqueId "%" checks all
        /// stocks; any other value checks only that stock.
        /// </summary>
        public bool VerificaInventarioData(string dataInventario, string estoqueId, bool isCombustivel)
        {
            string query;

            if (!isCombustivel)
            {
                query = "SELECT * FROM dbo.est03_saldos sl WHERE CAST(sl.est03_data AS DATE) = @DataInventario ";
                if (estoqueId != "%")
                {
                    query += "AND sl.est01_id = @EstoqueId";
                }
            }
            else
            {
                query = "SELECT * FROM dbo.est10_saldosvolumes sv INNER JOIN dbo.est09_volumes vl ON vl.est09_id = sv.est09_id WHERE CAST(sv.est10_data AS DATE) = @DataInventario ";
                if (estoqueId != "%")
                {
                    query += "AND vl.est01_id = @EstoqueId";
                }
            }

            return Query(query, new { DataInventario = dataInventario, EstoqueId = estoqueId }).FirstOrDefault() != null;
        }
        /// <summary>
        /// Feeds an OData list from View_Inventario_Produtos or View_Inventario_Combustiveis for
        /// one month, with filtering, sorting and paging by options left to ToODataSource. Empty
        /// mes or ano default to the current month and year. Only dates up to today are included.
        /// </summary>
        public ODataSource<SaldoEstoqueList> ODataList(string empresaid, ODataQueryOptions<SaldoEstoqueList> options, string ano = "", string mes = "", string tipoProdutoId = "2")
        {
            if (string.IsNullOrEmpty(mes))
                mes = DateTime.Now.Month.ToString();
            if (string.IsNullOrEmpty(ano))
                ano = DateTime.Now.Year.ToString();

            // These values are written straight into the SQL text, so each single quote is doubled
            // to stay inside its literal; for example, a'b becomes a''b. A null empresaid stays
            // null and is concatenated as an empty string.
            empresaid = empresaid?.Replace("'", "''");
            mes = mes.Replace("'", "''");
            ano = ano.Replace("'", "''");

            string query;
            if (tipoProdutoId == "2")
            {
                query = "SELECT ";
                query += "Id ";
                query += ", Combustivel";
                query += ",Custo ";
                query += ", Data";
                query += ", EmpresaId";
                query += ", Quantidade ";
                query += ", TipoProdutoId ";
                query += ", ValorEstoque ";
                query += "FROM View_Inventario_Produtos ";
                query += "WHERE EmpresaId = '" + empresaid + "' ";
                query += "AND MONTH(Data) = '" + mes + "' ";
                query += "AND YEAR(Data) = '" + ano + "' ";
                query += "AND Combustivel = 0 ";
                // Only the product view is filtered on MovimentaInventario; the fuel view below
                // has no such condition.
                query += "AND MovimentaInventario = 1 ";
                query += $"AND CAST(Data AS DATE) <= '{DateTime.Now:yyyy-MM-dd}' ";
            }
            else
            {
                query = "SELECT ";
                query += "Id ";
                query += ", Combustivel";
                query += ", Custo ";
                query += ", Data";
                query += ", EmpresaId";
                query += ", Quantidade ";
                query += ", TipoProdutoId ";
                query += ", ValorEstoque ";
                query += "FROM View_Inventario_Combustiveis ";
                query += "WHERE EmpresaId = '" + empresaid + "' ";
                query += "AND MONTH (Data) = '" + mes + "' ";
                query += "AND YEAR (Data) = '" + ano + "' ";
                query += "AND Combustivel = 1 ";
                query += $"AND CAST(Data AS DATE) <= '{DateTime.Now:yyyy-MM-dd}' ";
            }

            return ToODataSource(query, options);
        }
        /// <summary>
        /// Returns SQL text for the inventory detail rows of a company at one date, adding product
        /// code, description, unit, CST and rate. tipoProduto 0 unites fuel and non-fuel rows, 1
        /// gives fuel rows only, and 2 non-fuel rows only. The CST and rate come from the rel02 row
        /// for the state of the company address's city.
        /// </summary>
        public string QueryInventarioDetalhes(Guid empresaId, DateTime dataInventario, int tipoProduto, int? produtoId, bool isAddOrderBy = false)
        {
            // FirstOrDefault yields null when no entity has this id, and reading Endereco then
            // throws NullReferenceException. A missing address, city or state throws the same way.
            var estadoId = ModelContext.Entidades.FirstOrDefault(a => a.Id == empresaId).Endereco.Cidade.Estado.Id;

            string query = string.Empty;

            // Fuel part: one row per volume of each active fuel stock. Quantity is computed per
            // volume (last argument 1), while entries, exits and SomentePartida read the volume
            // balances of the whole stock for that day. The LEFT JOIN keeps stocks with no price
            // row, and their ValorVenda becomes 0.
            if (new[] { 0, 1 }.Contains(tipoProduto))   //COMBUSTIVEL
            {
                query += "SELECT es.est01_descricao AS EstoqueDescricao ";
                query += $",dbo.FN_CustoAtualProduto (es.ent01_empresaid, es.prd01_id, '{dataInventario:yyyy-MM-dd}') AS CustoMedio ";
                query += ",ISNULL (r09.rel09_precovenda, 0) AS ValorVenda ";
                query += $",dbo.FN_SaldoEstoqueIndividual (es.ent01_empresaid, ev.est09_id, es.prd01_id, '{dataInventario:yyyy-MM-dd}', 1) AS Quantidade ";
                query += ",(SELECT  ";
                query += "   SUM (es2.est10_totalentradas) ";
                query += " FROM ";
                query += "   dbo.est10_saldosvolumes es2 ";
                query += "   INNER JOIN dbo.est09_volumes ev2 ON ev2.est09_id = es2.est09_id ";
                query += "   INNER JOIN dbo.est01_estoques ee2 ON ee2.est01_id = ev2.est01_id ";
                query += " WHERE ";
                query += $" CAST(es2.est10_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND ee2.prd01_id = r09.prd01_id ";
                query += " AND ee2.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es2.est10_data) AS QuantidadeEntrada ";
                query += ",(SELECT  ";
                query += "   SUM (es3.est10_totalsaidas) ";
                query += " FROM ";
                query += "   dbo.est10_saldosvolumes es3 ";
                query += "   INNER JOIN dbo.est09_volumes ev3 ON ev3.est09_id = es3.est09_id ";
                query += "   INNER JOIN dbo.est01_estoques ee3 ON ee3.est01_id = ev3.est01_id ";
                query += " WHERE ";
                query += $" CAST(es3.est10_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND ee3.prd01_id = r09.prd01_id ";
                query += " AND ee3.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es3.est10_data) AS QuantidadeSaida ";
                query += $",'{dataInventario:dd/MM/yyyy}' AS Data ";
                query += ",es.prd01_id AS ProdutoId ";
                query += ",LOWER (CAST(es.ent01_empresaid AS VARCHAR(38))) AS EmpresaId ";
                query += ",LOWER (CAST(es.est01_id AS VARCHAR(38))) AS EstoqueId ";
                query += ",LOWER (CAST(ev.est09_id AS VARCHAR(38))) AS EstoqueVolumeId ";
                query += ",(SELECT  ";
                query += "    es3.est10_partida ";
                query += " FROM ";
                query += "   dbo.est10_saldosvolumes es3 ";
                query += "   INNER JOIN dbo.est09_volumes ev3 ON ev3.est09_id = es3.est09_id ";
                query += "   INNER JOIN dbo.est01_estoques ee3 ON ee3.est01_id = ev3.est01_id ";
                query += " WHERE ";
                query += $" CAST(es3.est10_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND ee3.prd01_id = r09.prd01_id ";
                query += " AND ee3.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es3.est10_partida) AS SomentePartida ";
                query += "FROM dbo.est01_estoques es ";
                query += "INNER JOIN dbo.est09_volumes ev ON ev.est01_id = es.est01_id ";
                query += "LEFT JOIN dbo.rel09_prd01xent01 r09 ON r09.prd01_id = es.prd01_id ";
                query += "   AND r09.ent01_empresaid = es.ent01_empresaid ";
                query += "WHERE es.est01_desativado = 0 AND es.est01_combustivel = 1 ";
                query += $"AND es.ent01_empresaid = '{empresaId}' ";
            }

            // Non-fuel part: one row per active rel05 product-to-stock link of non-fuel stocks.
            // Quantity is per stock (last argument 0), and EstoqueVolumeId is empty.
            if (new[] { 0, 2 }.Contains(tipoProduto))
            {
                // UNION ALL is inserted only when the fuel part is already present, which happens
                // for tipoProduto 0. A tipoProduto other than 0, 1 or 2 leaves out both parts, so
                // the inner query is empty.
                query += (!string.IsNullOrEmpty(query) ? " UNION ALL " : string.Empty);
                query += "SELECT es.est01_descricao AS EstoqueDescricao ";
                query += $",dbo.FN_CustoAtualProduto (es.ent01_empresaid, r05.prd01_id, '{dataInventario:yyyy-MM-dd}') AS CustoMedio ";
                query += ",ISNULL (r09.rel09_precovenda, 0) AS ValorVenda ";
                query += $",dbo.FN_SaldoEstoqueIndividual (es.ent01_empresaid, es.est01_id, r05.prd01_id, '{dataInventario:yyyy-MM-dd}', 0) AS Quantidade ";
                query += ",(SELECT  ";
                query += "   SUM (es1.est03_totalentradas) ";
                query += " FROM ";
                query += "   dbo.est03_saldos es1 ";
                query += "   INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id ";
                query += " WHERE ";
                query += $" CAST(es1.est03_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND pp.prd01_id = r09.prd01_id ";
                query += " AND es1.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es1.est03_data) AS QuantidadeEntrada ";
                query += ",(SELECT  ";
                query += "   SUM (es1.est03_totalsaidas) ";
                query += " FROM ";
                query += "   dbo.est03_saldos es1 ";
                query += "   INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id ";
                query += " WHERE ";
                query += $" CAST(es1.est03_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND pp.prd01_id = r09.prd01_id ";
                query += " AND es1.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es1.est03_data) AS QuantidadeSaida ";
                query += $",'{dataInventario:dd/MM/yyyy}' AS Data ";
                query += ",r05.prd01_id AS ProdutoId ";
                query += ",LOWER (CAST(es.ent01_empresaid AS VARCHAR(38))) AS EmpresaId ";
                query += ",LOWER (CAST(es.est01_id AS VARCHAR(38))) AS EstoqueId ";
                query += ",'' AS EstoqueVolumeId ";
                query += ",(SELECT  ";
                query += "    es1.est03_partida ";
                query += " FROM ";
                query += "   dbo.est03_saldos es1 ";
                query += "   INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id ";
                query += " WHERE ";
                query += $" CAST(es1.est03_data AS DATE) = '{dataInventario:yyyy-MM-dd}' ";
                query += " AND pp.prd01_id = r09.prd01_id ";
                query += " AND es1.est01_id = es.est01_id ";
                query += " GROUP BY ";
                query += "   es1.est03_partida) AS SomentePartida ";
                query += "FROM dbo.rel05_prd01xest01 r05 ";
                query += "INNER JOIN dbo.est01_estoques es ON es.est01_id = r05.est01_id ";
                query += "LEFT JOIN dbo.rel09_prd01xent01 r09 ON r09.prd01_id = r05.prd01_id AND r09.ent01_empresaid = es.ent01_empresaid ";
                query += "WHERE es.est01_combustivel = 0 AND r05.rel05_desativado = 0 ";
                query += $"AND es.ent01_empresaid = '{empresaId}' ";
            }

            // The inner rows become a derived table joined to product, group, fiscal
            // classification and the state's rel02 row. Groups with prd03_usoconsumo other than 0
            // drop out, and so do products with no rel02 row for the state. Grouping on every
            // selected column folds duplicate rows from the joins. Data, a dd/MM/yyyy string in
            // the inner query, is converted back to DATETIME.
            query =
                $@"SELECT 
    lst.EstoqueDescricao, 
    lst.CustoMedio, 
    lst.ValorVenda, 
    lst.Quantidade, 
    lst.QuantidadeEntrada, 
    lst.QuantidadeSaida, 
    CONVERT(DATETIME, lst.Data, 104) AS Data, 
    lst.ProdutoId,
    lst.EmpresaId,
    lst.EstoqueId,
    lst.EstoqueVolumeId,
    lst.SomentePartida,
    pr.prd01_codigo AS ProdutoCodigo, 
    pr.prd01_descricao AS ProdutoDescricao,
    pr.cad01_id AS UnidadeId, 
    rl.aux08_id_cst AS CstId,
    rl.rel02_aliquota AS Aliquota 
    FROM ({query}) AS lst 
    INNER JOIN prd01_produtos pr ON pr.prd01_id = lst.ProdutoId 
    INNER JOIN prd03_grupos gr ON gr.prd03_id = pr.prd03_id
        AND gr.prd03_usoconsumo = 0
    INNER JOIN prd04_classificacoesfiscais cf ON cf.prd04_id = pr.prd04_id 
    INNER JOIN rel02_prd04xaux01 rl on rl.prd04_id = cf.prd04_id AND rl.aux01_id = {estadoId}
    WHERE 
        gr.prd03_usoconsumo = 0
        {(produtoId != null ? $"AND (lst.ProdutoId = {produtoId}) " : string.Empty)}
    GROUP BY 
        lst.EstoqueDescricao, 
    lst.CustoMedio, 
    lst.ValorVenda, 
    lst.Quantidade, 
    lst.QuantidadeEntrada, 
    lst.QuantidadeSaida, 
    lst.Data, 
    lst.ProdutoId,
    lst.EmpresaId,
    lst.EstoqueId,
    lst.EstoqueVolumeId,
    lst.SomentePartida,
    pr.prd01_codigo, 
    pr.prd01_descricao,
    pr.cad01_id,
    rl.aux08_id_cst,
    rl.rel02_aliquota ";

            // ORDER BY is appended only on request, sorting by product id and then date.
            if (isAddOrderBy)
            {
                query +=
                $@"ORDER BY lst.ProdutoId ASC,lst.Data ASC";
            }

            return query;
        }
        #endregion

        #region Query
        private string QueryInventario(string empresaId, string data, string estoqueId, int tipoProdutoId)
        {
            var dataFixed = DateTime.Parse(data);
            // filtroSaldo limits every balance subquery to the company's stocks, then to the
            // mode's stock: nothing more for "%", the row's stock when empty, and @EstoqueId
            // otherwise. The Movimentado column built with it is 1 when the product has any such
            // balance row on that day, and NULL otherwise.
            string filtroSaldo = "AND es1.est01_id IN (SELECT e1.est01_id FROM dbo.est01_estoques e1 WHERE e1.ent01_empresaid = @EmpresaId) " +
                (estoqueId == "%" ? "" : string.IsNullOrEmpty(estoqueId) ? "AND es1.est01_id = ev.est01_id " : "AND es1.est01_id = @EstoqueId ");
            // For non-fuel items, QuantidadeMaxima and QuantidadeMinima add up the rel05 limits of
            // the grouped links. For example, a product linked to two stocks with maxima 10 and 20
            // shows 30 in "%" mode, but 10 and 20 on separate rows in empty mode. For
            // tipoProdutoId 1, the stock must hold this very product, and each volume becomes its
            // own row with an EstoqueVolumeId.
            string query = "SELECT " +
                            string.Format("'{0:dd/MM/yyyy}' AS Data", dataFixed) +
                            string.Format(",{0} AS Combustivel", tipoProdutoId == 1 ? 1 : 0) +
                            ",@EmpresaId AS EmpresaId," + (estoqueId == "%" ? "'%'" : string.IsNullOrEmpty(estoqueId) ? "CAST(ev.est01_id AS VARCHAR(38)) " : "@EstoqueId") + " " +
                            " AS EstoqueId" +
                            ",pr.prd01_id AS ProdutoId" +
                            ",pr.prd01_codigo AS ProdutoCodigo" +
                            ",pr.prd01_descricao AS ProdutoDescricao,gr.prd03_id AS ProdutoGrupoId" +
                            ",UPPER(gr.prd03_descricao) AS ProdutoGrupoDescricao" +
                            ",(SELECT 1" +
                            " FROM dbo.est03_saldos es1 INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id WHERE " +
                            string.Format("CAST(es1.est03_data AS DATE) = '{0:yyyy-MM-dd}' ", dataFixed) +
                            "AND pp.prd01_id = pr.prd01_id " + filtroSaldo + "GROUP BY es1.est03_data) AS Movimentado " +
                            string.Format(",dbo.FN_SaldoEstoque(@EmpresaId, pr.prd01_id, CONVERT(DATETIME, '{0:yyyy-MM-dd}', 102), {1}) AS Quantidade", dataFixed, tipoProdutoId == 1 ? 1 : 0) +
                            ",ISNULL(SUM(r05.rel05_quantidademaxima), 0) AS QuantidadeMaxima" +
                            ",ISNULL(SUM(r05.rel05_quantidademinima), 0) AS QuantidadeMinima" +
                            ",(SELECT SUM(es1.est03_totalentradas) FROM dbo.est03_saldos es1 INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id WHERE " +
                            string.Format("CAST(es1.est03_data AS DATE) = '{0:yyyy-MM-dd}' ", dataFixed) +
                            "AND pp.prd01_id = pr.prd01_id " + filtroSaldo + "GROUP BY es1.est03_data) AS QuantidadeEntrada " +
                            ",(SELECT SUM(es1.est03_totalsaidas) FROM dbo.est03_saldos es1 INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id WHERE " +
                            string.Format("CAST(es1.est03_data AS DATE) = '{0:yyyy-MM-dd}' ", dataFixed) +
                            "AND pp.prd01_id = pr.prd01_id " + filtroSaldo + "GROUP BY es1.est03_data) AS QuantidadeSaida " +
                            ",(SELECT TOP (1) es1.est03_partida FROM dbo.est03_saldos es1 INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = es1.prd01_id WHERE " +
                            string.Format("CAST(es1.est03_data AS DATE) = '{0:yyyy-MM-dd}' ", dataFixed) +
                            "AND pp.prd01_id = pr.prd01_id " + filtroSaldo + "GROUP BY es1.est03_partida ORDER BY es1.est03_partida DESC) AS SomentePartida " +
                            ",pr.cad01_id AS Unidade" +
                            string.Format(",dbo.FN_CustoAtualProduto(@EmpresaId, pr.prd01_id, CONVERT(DATETIME, '{0:yyyy-MM-dd}', 102)) AS CustoMedio", dataFixed) +
                            ",r09.rel09_precovenda AS ValorVenda,gr.tip04_id AS TipoProdutoId " +
                            (tipoProdutoId == 1 ? ",CAST(vl.est09_id AS VARCHAR(36)) AS EstoqueVolumeId " : " ") +
                            "FROM dbo.prd01_produtos pr " +
                            string.Format("INNER JOIN dbo.prd03_grupos gr ON gr.prd03_id = pr.prd03_id AND gr.tip04_id = {0} ", tipoProdutoId) +
                            "INNER JOIN dbo.rel05_prd01xest01 r05 ON r05.prd01_id = pr.prd01_id " +
                            "INNER JOIN dbo.est01_estoques ev ON ev.est01_id = r05.est01_id " +
                            (tipoProdutoId == 1 ? " AND ev.prd01_id = pr.prd01_id " : "") +
                            (tipoProdutoId == 1 ? "INNER JOIN dbo.est09_volumes vl ON vl.est01_id = ev.est01_id " : " ") +
                            "INNER JOIN dbo.rel09_prd01xent01 r09 ON r09.prd01_id = pr.prd01_id AND ev.ent01_empresaid = r09.ent01_empresaid " +
                            "WHERE (r05.rel05_desativado = 0) AND (gr.prd03_movimentainventario = 1) AND (ev.ent01_empresaid = @EmpresaId) ";
            // This narrows which rel05 links are grouped; filtroSaldo applies the same stock to
            // the subqueries.
            if (estoqueId != "%" && !string.IsNullOrEmpty(estoqueId))
                query += "AND r05.est01_id = @EstoqueId ";
            // ev.est01_id is added to the grouping only in empty mode, matching the
            // CAST(ev.est01_id ...) column selected in that mode. In the other modes the stock
            // column is a constant or a parameter and needs no grouping.
            query += "GROUP BY pr.prd01_id " +
                        (estoqueId == "%" || !string.IsNullOrEmpty(estoqueId) ? "" : ",ev.est01_id ") +
                        " ,pr.prd01_codigo " +
                        ",pr.prd01_descricao " +
                        ",pr.aux04_id " +
                        ",pr.cad01_id" +
                        ",r09.rel09_precovenda " +
                        ",gr.tip04_id ," +
                        "gr.prd03_id ," +
                        "gr.prd03_descricao " +
                        (tipoProdutoId == 1 ? ",vl.est09_id " : " ");
            query += "ORDER BY pr.prd01_codigo ";

            return query;
        }
        #endregion
    }
}
