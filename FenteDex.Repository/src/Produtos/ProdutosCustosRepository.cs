/*
 * Keeps a table of per-day product cost entries for each company, with a running weighted-average
 * cost. MovimentaCusto reads the entry dated on or before a movement through Dapper and derives
 * the new initial and final quantity and cost. It replaces any entry of the same day and inserts
 * the new row. It then deletes the most recent later entry and rebuilds it by calling itself, so
 * entries after a back-dated movement take up the new figures. ForcaCusto instead queues an entry
 * with an imposed final cost on the Entity Framework context, and EstornaCusto removes entries by
 * transaction and origin.
 */
using System;
using System.Data;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.Produtos;
using FenteDex.EFModel;


namespace FenteDex.Repository.Produtos
{
    /// <summary>
    /// ModelContext, ExecuteSqlCommand and QueryFirstOrDefault are not declared here and come from
    /// the base class.
    /// </summary>
    public class ProdutosCustosRepository : RepositoryBase<BaseModels.Estoques.MovimentacaoEstoque>
    {
        /// <summary>
        /// Deletes a product's cost entry of one company and day.
        /// </summary>
        private const string SqlExclusaoCustoDoDia = "DELETE FROM prd05_custos WHERE " +
                "ent01_empresaid = @EmpresaId " +
                "AND prd01_id = @ProdutoId " +
                "AND prd05_datamovimento = @DataMovimento";

        public ProdutosCustosRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        /// <summary>
        /// Deletes every entry matching both the sis06_id column and the origin id, on any date.
        /// Unlike MovimentaCusto, it recomputes no entry dated after the removed ones.
        /// </summary>
        public void EstornaCusto(string transacaoid, string origemid)
        {
            string sql = "DELETE FROM prd05_custos WHERE sis06_id = @TransacaoId AND prd05_origemid = @OrigemId";
            var parametros = new DynamicParameters();
            parametros.Add("TransacaoId", transacaoid);
            parametros.Add("OrigemId", origemid);
            ExecuteSqlCommand(sql, CommandType.Text, parametros);
        }

        /// <summary>
        /// Builds the entry through the Entity Framework context and only adds it. Nothing is
        /// written until SaveChanges runs on the same context, which MovimentaCusto does after its
        /// insert.
        /// </summary>
        public void ForcaCusto(ProdutoCusto produtoCusto)
        {
            decimal custoinicial = default;
            decimal quantidadeinicial = default;
            decimal quantidadefinal = default;

            // The product must exist, because its Estoques collection is read further down without
            // a null check.
            Produto produto = ModelContext.Produtos.FirstOrDefault(p => p.Id == produtoCusto.ProdutoId);
            // Takes the company's latest entry of any date, even one dated after
            // produtoCusto.DataMovimento. With no entry, the initial cost stays zero.
            ProdutoCusto custoAnterior = ModelContext.ProdutoCustos
                .Where(x => x.ProdutoId == produtoCusto.ProdutoId && x.EmpresaId == produtoCusto.EmpresaId)
                .OrderByDescending(x => x.DataMovimento).FirstOrDefault();

            if (custoAnterior != null)
            {
                custoinicial = custoAnterior.CustoFinal;
            }

            var estoques = produto.Estoques.Where(x => x.Estoque.EmpresaId == produtoCusto.EmpresaId);
            if (estoques != null)
            {
                // Initial quantity is the current physical quantity summed over all of the
                // product's stocks that belong to the company, not a balance as of the movement
                // date.
                quantidadeinicial = estoques.Sum(x => x.QuantidadeFisica);
            }

            // A positive QuantidadeFinal is added to current stock, for example 10 in stock plus 5
            // gives 15. Zero or a negative value leaves the final quantity equal to the initial
            // one.
            quantidadefinal = produtoCusto.QuantidadeFinal > 0 ? quantidadeinicial + produtoCusto.QuantidadeFinal : quantidadeinicial;

            //Lançamos um custo novo com valores forçados
            ModelContext.ProdutoCustos.Add(new ProdutoCusto
            {
                CustoInicial = custoinicial,
                CustoFinal = produtoCusto.CustoFinal,
                DataMovimento = produtoCusto.DataMovimento,
                EmpresaId = produtoCusto.EmpresaId,
                Historico = produtoCusto.Historico,
                Origem = produtoCusto.Origem,
                OrigemId = produtoCusto.OrigemId,
                ProdutoId = produtoCusto.ProdutoId,
                QuantidadeInicial = quantidadeinicial,
                QuantidadeFinal = quantidadefinal
            });
        }

        public void MovimentaCusto(ProdutoCusto produtoCusto, bool inventario = false)
        {
            // Only the date parts are compared, so any time later today is still accepted.
            if (produtoCusto.DataMovimento.Date > DateTime.Now.Date)
            {
                throw new Exception("A data do custo não pode ser superior ao dia atual!");
            }

            // The {0} placeholder takes the comparison operator. "<=" finds the entry on or before
            // the movement day, and ">" finds the most recent entry after it, because both sort by
            // date descending.
            string sqlCustoAnterior = @"SELECT TOP(1) pc.prd01_id ProdutoId, pc.ent01_empresaid EmpresaId, pc.prd05_datamovimento DataMovimento, pc.prd05_custofinal CustoFinal, pc.prd05_custoinicial CustoInicial, 
                                                pc.prd05_historico Historico, pc.sis06_id Origem, pc.prd05_origemid OrigemId, pc.prd05_quantidadeinicial QuantidadeInicial, pc.prd05_quantidadefinal QuantidadeFinal 
                                                FROM prd05_custos pc 
                                                WHERE " +
                                                "pc.prd01_id = @ProdutoId " +
                                                "AND pc.ent01_empresaid = @EmpresaId " +
                                                "AND pc.prd05_datamovimento {0} @DataMovimento " +
                                                "ORDER BY pc.prd05_datamovimento DESC;";

            // The date is truncated because inserted rows store DataMovimento.Date, so a same-day
            // row compares equal.
            var parametrosCusto = new { produtoCusto.ProdutoId, produtoCusto.EmpresaId, DataMovimento = produtoCusto.DataMovimento.Date };

            //Verificação se existe um custo antes da data do movimento
            ProdutoCusto custoAnterior = QueryFirstOrDefault<ProdutoCusto>(string.Format(sqlCustoAnterior, "<="), parametrosCusto);

            if (custoAnterior != null)
            {
                // The new entry continues from the previous entry's final cost and quantity.
                produtoCusto.CustoInicial = custoAnterior.CustoFinal;
                produtoCusto.QuantidadeInicial = custoAnterior.QuantidadeFinal;

                //Verificação de Data do movimento de estoque
                if (custoAnterior.DataMovimento.Date == produtoCusto.DataMovimento.Date)
                {
                    //Recuperamos o custo anterior e deletamos
                    // Deletes by day rather than by origin. This keeps one entry per product,
                    // company and day.
                    var parametrosExclusao = new DynamicParameters();
                    parametrosExclusao.Add("EmpresaId", produtoCusto.EmpresaId);
                    parametrosExclusao.Add("ProdutoId", produtoCusto.ProdutoId);
                    parametrosExclusao.Add("DataMovimento", custoAnterior.DataMovimento.Date);
                    // The same-day row is removed before the insert below writes its replacement.
                    // Its final values, already copied as the new initial ones, carry earlier
                    // movements of that day forward.
                    ExecuteSqlCommand(SqlExclusaoCustoDoDia, CommandType.Text, parametrosExclusao);
                }
            }
            else
            {
                // With no earlier cost entry, the starting quantity comes from stock balances
                // instead. It sums est03_saldofinal over the company's stocks for the latest
                // balance date on or before the movement, with est03_partida = 0.
                var sqlQuantidade = @"SELECT TOP(1)
                                     ISNULL(SUM(es.est03_saldofinal),0)
                                     FROM est03_saldos es " +
                                    "INNER JOIN est01_estoques ee ON ee.est01_id = es.est01_id " +
                                    "WHERE " +
                                    "ee.ent01_empresaid = @EmpresaId " +
                                    "AND es.prd01_id = @ProdutoId " +
                                    "AND CAST(es.est03_data AS DATE) <= @DataMovimento " +
                                    "AND es.est03_partida = 0 GROUP BY es.est03_data ORDER BY es.est03_data DESC;";

                // When no balance row exists, this yields 0. CustoInicial is not set in this
                // branch and keeps whatever value the caller supplied.
                produtoCusto.QuantidadeInicial = QueryFirstOrDefault<decimal>(sqlQuantidade, parametrosCusto);
            }
            // An inventory keeps the counted QuantidadeFinal the caller passed in. Otherwise the
            // movement quantity is added to the starting quantity. Example: 10 units at 5.00 plus
            // a movement of 5 units at 8.00 gives a final quantity of 15. The cost is then (5*8 +
            // 10*5)/15 = 6.00. A final quantity of zero or less, like an inventory, takes
            // CustoReal directly, which also avoids dividing by zero.
            produtoCusto.QuantidadeFinal = inventario ? produtoCusto.QuantidadeFinal : produtoCusto.QuantidadeInicial + produtoCusto.Quantidade;

            //Calculamos o valor do novo custo
            produtoCusto.CustoFinal = inventario || produtoCusto.QuantidadeFinal <= 0
                ? produtoCusto.CustoReal
                : (produtoCusto.Quantidade * produtoCusto.CustoReal + produtoCusto.QuantidadeInicial * produtoCusto.CustoInicial) / produtoCusto.QuantidadeFinal;

            //Criamos o novo custo para a data do movimento.
            var sqlCusto = @"INSERT INTO prd05_custos (prd01_id, ent01_empresaid, prd05_datamovimento, prd05_custofinal, prd05_custoinicial, prd05_custoreal, prd05_historico, sis06_id, prd05_origemid, prd05_quantidade, prd05_quantidadeinicial, prd05_quantidadefinal) 
                           VALUES " + "(@ProdutoId" +
                           ", @EmpresaId" +
                           ", @DataMovimento" +
                           ", @CustoFinal" +
                           ", @CustoInicial" +
                           ", @CustoReal" +
                           ", @Historico" +
                           ", @Origem" +
                           ", @OrigemId" +
                           ", @Quantidade" +
                           ", @QuantidadeInicial" +
                           ", @QuantidadeFinal" + ");";

            var parametrosInsercao = new DynamicParameters();
            parametrosInsercao.Add("ProdutoId", produtoCusto.ProdutoId);
            parametrosInsercao.Add("EmpresaId", produtoCusto.EmpresaId);
            parametrosInsercao.Add("DataMovimento", produtoCusto.DataMovimento.Date);
            parametrosInsercao.Add("CustoFinal", produtoCusto.CustoFinal);
            parametrosInsercao.Add("CustoInicial", produtoCusto.CustoInicial);
            parametrosInsercao.Add("CustoReal", produtoCusto.CustoReal);
            // Null texts are stored as empty strings.
            parametrosInsercao.Add("Historico", produtoCusto.Historico ?? string.Empty);
            parametrosInsercao.Add("Origem", produtoCusto.Origem ?? string.Empty);
            parametrosInsercao.Add("OrigemId", produtoCusto.OrigemId ?? string.Empty);
            parametrosInsercao.Add("Quantidade", produtoCusto.Quantidade);
            parametrosInsercao.Add("QuantidadeInicial", produtoCusto.QuantidadeInicial);
            parametrosInsercao.Add("QuantidadeFinal", produtoCusto.QuantidadeFinal);

            ExecuteSqlCommand(sqlCusto, CommandType.Text, parametrosInsercao);
            // The insert has already run as raw SQL. This saves changes pending on the context,
            // such as an entry queued by ForcaCusto.
            ModelContext.SaveChanges();

            //Recuperamos o lançamento de custo posterior ao movimento de estoque
            ProdutoCusto custoPosterior = QueryFirstOrDefault<ProdutoCusto>(string.Format(sqlCustoAnterior, ">"), parametrosCusto);

            // The later entry is deleted and then rebuilt through the same method, so it builds on
            // the entry just written. Its movement quantity is recovered as final minus initial
            // quantity. It is rebuilt as a regular movement. The chain stops when no entry exists
            // after the date.
            if (custoPosterior != null)
            {
                // Example: suppose the later entry held initial 15 and final 12. The rebuild
                // receives a quantity of -3, priced at the new final cost of 6.00. Starting from
                // this entry's 15 units at 6.00, it gives (-3*6 + 15*6)/12 = 6.00 over 12 units.
                ExecuteSqlCommand(SqlExclusaoCustoDoDia, CommandType.Text, new DynamicParameters(new { custoPosterior.EmpresaId, custoPosterior.ProdutoId, DataMovimento = custoPosterior.DataMovimento.Date }));

                //Recalculamos o custo do movimento posterior
                MovimentaCusto(new ProdutoCusto
                {
                    CustoReal = produtoCusto.CustoFinal,
                    DataMovimento = custoPosterior.DataMovimento,
                    EmpresaId = custoPosterior.EmpresaId,
                    Historico = custoPosterior.Historico,
                    Origem = custoPosterior.Origem,
                    OrigemId = custoPosterior.OrigemId,
                    ProdutoId = custoPosterior.ProdutoId,
                    Quantidade = custoPosterior.QuantidadeFinal - custoPosterior.QuantidadeInicial
                },false);
            }
        }
    }
}
