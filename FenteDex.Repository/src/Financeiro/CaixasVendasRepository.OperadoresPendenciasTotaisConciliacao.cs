/*
 * Repository queries and commands for sale and treasury cash registers: operator lists, open
 * payment issues, balances, shift numbers, totals, manual entry types, reconciliation, ticking
 * entries as checked, and withdrawal limits. Most methods build SQL text and run it through the
 * base class helpers Query, QueryFirstOrDefault and ExecuteSqlCommand, with Dapper parameters for
 * some values and interpolation for others. Writes stamp the current UserId on the rows they
 * touch. HandleConciliacao is the only method that opens an explicit transaction around several
 * statements; the others run each statement on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Financeiro.Proxy.Eventos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Base;
using FenteDex.Repository.DocumentosVendas;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        public IEnumerable<ComboOperador> GetOperadoresCaixa(long caixaid, string empresaId, string tipoCaixa = "V", bool ignorarTodos = false)
        {

            #region  OPERADOR TODOS

            string queryTodos = "";

            if (!ignorarTodos)
            {
                queryTodos +=
                       "SELECT TOP(1) '%' Id, NULL Matricula, 'TODOS' Nome, NULL CCId " +
                       "FROM dbo.fin05_caixas fc " +
                            "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = fc.ent01_empresaid " +
                            "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'EMP' " +
                       "WHERE " +
                            $"fc.fin05_id = {caixaid}";
            }

            // When ignorarTodos is true no query is sent and an empty list stands in, so the Union
            // below yields only the operators.
            var todos = ignorarTodos || string.IsNullOrEmpty(queryTodos) ? new List<ComboOperador>() : Query<ComboOperador>(queryTodos);

            #endregion
            #region OPERADORES DO CAIXA

            string queryOperadores = "";

            // For a sale register ("V") the operators come from the totals rows recorded for this
            // register; any other type lists every employee flagged as treasury register operator,
            // whatever the register.
            if (tipoCaixa == "V")
            {
                // Ids are lowercased text so they compare the same as lowercased GUID strings;
                // GROUP BY collapses the many totals rows per operator into one.
                queryOperadores +=
                      "SELECT LOWER(CAST(fct.ent01_operadorid AS VARCHAR(40))) Id, ee.ent01_matricula Matricula, ee.ent01_nome Nome, re.fin07_controleid CCId " +
                      "FROM " +
                          "dbo.[fin06_caixas-totais] fct " +
                          "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = fct.ent01_operadorid " +
                          "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id  AND re.tip01_id = 'FUN' " +
                      "WHERE " +
                          $"fct.fin05_id = {caixaid} " +
                      "GROUP BY LOWER(CAST(fct.ent01_operadorid AS VARCHAR(40))), ee.ent01_matricula, ee.ent01_nome, re.fin07_controleid " +
                      "ORDER BY ee.ent01_nome";
            }
            else
            {
                queryOperadores =
                    @"SELECT DISTINCT  
                LOWER(CAST(ee.ent01_id AS VARCHAR(36))) Id ,
                ee.ent01_matricula Matricula ,
                ee.ent01_nome Nome ,
                re.fin07_controleid CCId 
                FROM dbo.ent01_entidades ee 
                INNER JOIN dbo.ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id 
                INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'FUN' 
                WHERE ef.ent07_operadorcaixatesouraria = 1";
            }

            var operadores = Query<ComboOperador>(queryOperadores);
            #endregion

            return todos.Union(operadores).ToList();
        }

        /// <summary>
        /// Lists sale payments of the company, in movement order, with the register they came from
        /// and, when one exists, the register entry that settled them.
        /// </summary>
        public IEnumerable<PendenciaNegociacao> GetPendenciasPagamentos(string empresaId, string tipo, DateTime? dataInicial, DateTime? dataFinal)
        {
            // OrigemId is built with the same expression used to join the register entries, so a
            // payment with sis06_id S, sale 10 and payment 2 gives "S|10-2" and links to the entry
            // whose fin25_origemid is "S|10-2".
            string querOrigem =
                "SELECT " +
                    "fc.fin05_id CaixaOrigemId, " +
                    "CONCAT ('CAIXA: ', FORMAT (fc.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fc.fin05_turno AS VARCHAR(2)), 2)) CaixaInfo, " +
                    "fcP.fin05_id CaixaPagtoId, " +
                    "IIF(fcP.fin05_id IS NOT NULL, CONCAT ('CAIXA: ', FORMAT (fcP.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fcP.fin05_turno AS VARCHAR(2)), 2)), '') CaixaPagtoInfo, " +
                    "di.dvs01_datahoramovimento DataMovimento, " +
                    "IIF(dif.dfe01_id IS NOT NULL, CONCAT (dif.dfe01_numero, ' - [', dif.dfe01_modelo, '/', dif.dfe01_serie, ']'), '-') DFeInfo, " +
                    "di.ent01_operadorid OperadorId, " +
                    "fcl.fin25_id PagamentoId, " +
                    "CONCAT (di.sis06_id, '|', dp.dvs01_id, '-', dp.dvs03_id) OrigemId, " +
                    "'CXA-LNC' TransacaoId, " +
                    "dp.dvs03_valor Valor, " +
                    "CONCAT (ee.ent01_matricula, ' - ', ee.ent01_nome) VendedorNome, " +
                    "di.dvs01_codigo VendaCodigo, " +
                    "di.dvs01_id VendaId, " +
                    "dp.dvs03_id VendaPagamentoId " +
                "FROM " +
                    "dvs01_informacoes di " +
                    "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id " +
                    "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                    "INNER JOIN fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                    "LEFT JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin25_origemid = CONCAT (di.sis06_id, '|', dp.dvs01_id, '-', dp.dvs03_id) " +
                    "LEFT JOIN fin05_caixas fcP ON fcP.fin05_id = fcl.fin05_id " +
                    "LEFT JOIN dfe01_informacoes dif ON dif.dfe01_id = di.dfe01_id " +
                "WHERE " +
                    "di.ent01_empresaid = @empresaId " +
                    "AND di.dvs01_situacao = -1 ";

            // The date range applies only when both bounds are given; with one or none, every date
            // is returned.
            if (dataInicial.HasValue && dataFinal.HasValue)
            {
                querOrigem +=
                $"AND CAST(di.dvs01_datahoramovimento AS DATE) BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' ";
            }

            // "A" keeps 'PDP' payments with no matching register entry, "P" keeps 'PPG' payments
            // that have one, and any other value, null included, keeps both kinds regardless of an
            // entry.
            switch (tipo)
            {
                case "A":
                    querOrigem +=
                        "AND dp.aux10_id = 'PDP' " +
                        "AND fcl.fin25_id IS NULL ";
                    break;
                case "P":
                    querOrigem +=
                        "AND dp.aux10_id = 'PPG' " +
                        "AND fcl.fin25_id IS NOT NULL ";
                    break;
                default:
                    querOrigem +=
                        "AND dp.aux10_id IN ('PDP', 'PPG') ";
                    break;
            }

            querOrigem +=
                "ORDER BY di.dvs01_datahoramovimento;";


            return this.Query<PendenciaNegociacao>(querOrigem, new { empresaId });
        }

        /// <summary>
        /// Returns one payment of one sale with the same fields as GetPendenciasPagamentos plus the
        /// sale's terminal and its products.
        /// </summary>
        public PendenciaNegociacao GetPendenciaPagamentoInfo(long vendaid, int pagamentoid)
        {
            // Product rows multiply the payment row, so every non-aggregated column is grouped and
            // STRING_AGG folds the products into ';'-separated lists; two products with codes 7
            // and 9 give "7;9". The inner joins mean a sale with no product rows yields no row.
            string querOrigem =
                "SELECT " +
                    "fc.fin05_id CaixaOrigemId, " +
                    "CONCAT ('CAIXA: ', FORMAT (fc.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fc.fin05_turno AS VARCHAR(2)), 2)) CaixaInfo, " +
                    "fcP.fin05_id CaixaPagtoId, " +
                    "IIF(fcP.fin05_id IS NOT NULL, CONCAT ('CAIXA: ', FORMAT (fcP.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fcP.fin05_turno AS VARCHAR(2)), 2)), '') CaixaPagtoInfo, " +
                    "di.dvs01_datahoramovimento DataMovimento, " +
                    "IIF(dif.dfe01_id IS NOT NULL, CONCAT (dif.dfe01_numero, ' - [', dif.dfe01_modelo, '/', dif.dfe01_serie, ']'), '-') DFeInfo, " +
                    "di.ent01_operadorid OperadorId, " +
                    "CONCAT (di.sis06_id, '|', dp.dvs01_id, '-', dp.dvs03_id) OrigemId, " +
                    "'CXA-LNC' TransacaoId, " +
                    "dp.dvs03_valor Valor, " +
                    "CONCAT (ee.ent01_matricula, ' - ', ee.ent01_nome) VendedorNome, " +
                    "di.dvs01_codigo VendaCodigo, " +
                    "dp.dvs01_id VendaId, " +
                    "dp.dvs03_id VendaPagamentoId, " +
                    "STRING_AGG(pp.prd01_codigo, ';') VendaProdutosTEFCodigos, " +
                    "STRING_AGG(dpp.dvs02_produtodescricao, ';') VendaProdutosTEFDescricoes, " +
                    "STRING_AGG(dpp.dvs02_quantidade, ';') VendaProdutosTEFQtds, " +
                    "STRING_AGG(dpp.dvs02_totalliquido, ';') VendaProdutosTEFValores, " +
                    "di.cad05_id VendaTerminalId " +
                "FROM " +
                    "dvs01_informacoes di " +
                    "INNER JOIN dvs02_produtos dpp ON dpp.dvs01_id = di.dvs01_id " +
                    "INNER JOIN prd01_produtos pp ON pp.prd01_id = dpp.prd01_id " +
                    "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id " +
                    "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_vendedorid " +
                    "INNER JOIN fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                    "LEFT JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin25_origemid = CONCAT (di.sis06_id, '|', dp.dvs01_id, '-', dp.dvs03_id) " +
                    "LEFT JOIN fin05_caixas fcP ON fcP.fin05_id = fcl.fin05_id " +
                    "LEFT JOIN dfe01_informacoes dif ON dif.dfe01_id = di.dfe01_id " +
                "WHERE " +
                    $"di.dvs01_id = {vendaid} " + 
                    $"AND dp.dvs03_id = {pagamentoid} " +
                "GROUP BY " +
                    "fc.fin05_id, " +
                    "fc.fin05_datahoraabertura, " +
                    "fc.fin05_turno, " +
                    "fcP.fin05_id, " +
                    "fcP.fin05_datahoraabertura, " +
                    "fcP.fin05_turno, " +
                    "dif.dfe01_id, " +
                    "dif.dfe01_numero, " +
                    "dif.dfe01_modelo, " +
                    "dif.dfe01_serie, " +
                    "di.dvs01_datahoramovimento, " +
                    "di.ent01_operadorid, " +
                    "di.sis06_id, " +
                    "dp.dvs03_valor, " +
                    "ee.ent01_matricula, " +
                    "ee.ent01_nome, " +
                    "di.dvs01_codigo, " +
                    "di.cad05_id, " +
                    "dp.dvs01_id, " +
                    "dp.dvs03_id;";


            return QueryFirstOrDefault<PendenciaNegociacao>(querOrigem);
        }

        /// <summary>
        /// Returns the latest balance of the company's 'CTL' current account dated on or before the
        /// opening date, or 0 when there is none.
        /// </summary>
        public decimal GetSaldoAberturaTesouraria(string empresaId, DateTime dataAbertura)
        {
            var query =
                "SELECT TOP (1) fcs.fin24_saldofinal " +
                "FROM dbo.rel01_ent01xtip01 re " +
                    "INNER JOIN dbo.fin07_contascorrentes fc ON fc.ent01_id = re.ent01_id " +
                    "INNER JOIN dbo.[fin24_contascorrentes-saldos] fcs ON fcs.fin07_id = fc.fin07_id " +
                "WHERE re.ent01_id = @empresaId " +
                    "AND fc.fin07_tipo = 'CTL' " +
                    $"AND CAST(fcs.fin24_data AS DATE) <= '{dataAbertura:yyyy-MM-dd}' " +
                "ORDER BY fcs.fin24_data DESC;";

            // The query is read as nullable so that an empty result can be told apart and mapped
            // to 0.
            return QueryFirstOrDefault<decimal?>(query, new { empresaId }) ?? 0M;
        }

        /// <summary>
        /// Sums nothing: it returns the value of the first 'SPC' entry for the given register id on
        /// that date, with null values read as 0 by ISNULL.
        /// </summary>
        public decimal GetSaldoProximoCaixa(int pdvid, DateTime data)
        {
            var query =
                "SELECT ISNULL(cl.fin25_valor, 0) AS Valor " +
                "FROM dbo.[fin25_caixas-lancamentos] cl " +
                "WHERE cl.tip10_id = 'SPC' AND " +
                $"cl.fin05_id = {pdvid} AND " +
                $"CAST(cl.fin25_data AS DATE) = '{data:yyyy-MM-dd}'";

            // FirstOrDefault on decimal gives 0 when no entry matches.
            return Query<decimal>(query).FirstOrDefault();
        }

        /// <summary>
        /// Returns the stored balance of the closed register with the highest Id for the PDV, or 0
        /// when the PDV has never closed one.
        /// </summary>
        public decimal GetSaldoUltimoCaixa(int pdvid)
        {
            var caixa =
                this.ModelContext.CaixasVenda
                    .Where(x => x.PDVId == pdvid && x.DataFechamento != null)
                    .OrderByDescending(x => x.Id).FirstOrDefault();
            if (caixa == null) return 0M;

            return caixa.SaldoCaixa;
        }

        /// <summary>
        /// Returns "A" while the register has no closing date and "F" once it has; an unknown id
        /// throws.
        /// </summary>
        public string GetStatusCaixa(long caixaid)
        {
            var caixa = this.FirstOrDefault(x => x.Id == caixaid);
            if (caixa == null) throw new Exception($"Caixa com o ID (${caixaid}) não encontrado!");

            return caixa.DataFechamento == null ? "A" : "F";
        }

        /// <summary>
        /// Regenerates the register's entries through a stored procedure unless it is already
        /// reconciled, then returns the search result for the register and operator.
        /// </summary>
        public dynamic GetTotaisCaixa(long id, string operadorid = "%", bool force = false)
        {

            string query = "SELECT fin05_tipocaixa, fin05_datahoraconciliacao FROM dbo.fin05_caixas WHERE fin05_id = @id";
            var caixaOperador = QueryFirstOrDefault<(string TipoCaixa, DateTime? DataConciliacao)>(query, new { id });
            // Regeneration runs when there is no reconciliation date or when force is true; with
            // force the procedure also receives @Force = true.
            if (!caixaOperador.DataConciliacao.HasValue | force)
            {
                DynamicParameters param = new();
                param.Add("@CaixaId", id);
                param.Add("@OperadorId", operadorid);
                param.Add("@Force", force);

                // Type "T" uses the treasury procedure; every other type uses the sale register
                // one.
                var nomeProcedure = caixaOperador.TipoCaixa == "T" ? "sp_caixatesouraria_geralancamentos" : "sp_caixa_geralancamentos";
                this.ExecuteSqlCommand(nomeProcedure, CommandType.StoredProcedure, param);
            }

            // The search always runs, so a reconciled register still returns its stored entries
            // without regenerating them.
            return Search(Guid.Empty, id, operadorid);
        }

        /// <summary>
        /// Lists transactions allowed in the register as an Entity Framework query; it is not
        /// executed until the caller enumerates it.
        /// </summary>
        public dynamic GetTransacaoesCaixa()
        {
            return ModelContext.Transacoes.Where(x => x.PermitidanoCaixa)
                .Select(x => new { x.Descricao, x.Id, x.TipoLancamentoCaixa });

        }

        /// <summary>
        /// Returns the entry types that allow manual entries, optionally filtered by action and by
        /// PDV permission.
        /// </summary>
        public IEnumerable<TPLancamentoCaixa> GetTiposLancamentoManual(string acao, bool somentepdv, string tipoCaixa = "V")
        {
            // The action column depends on the register type: tip10_acao for "V",
            // tip10_acaotesouraria for any other type, both in the selected value and in the
            // filter below.
            string query =
                "SELECT " +
                    "tl.tip10_id Id, " +
                    $"{(tipoCaixa == "V" ? "tl.tip10_acao" : "tl.tip10_acaotesouraria")} Acao, " +
                    "tl.tip10_descricao Descricao, " +
                    "tl.aux10_id DocumentoFinanceiroId " +
                "FROM tip10_lancamentoscaixa tl " +
                "WHERE tl.tip10_permitelancamentomanual = 1 ";
            // A null or empty action means no action filter; @acao is still passed but not
            // referenced.
            if (!string.IsNullOrEmpty(acao))
            {
                query +=
                    $"AND {(tipoCaixa == "V" ? "tl.tip10_acao" : "tl.tip10_acaotesouraria")} = @acao ";

                // For action "E" the 'TRF' type is also left out.
                if (acao == "E")
                {
                    query += "AND tl.tip10_id <> 'TRF' ";
                }

            }
            if (somentepdv)
            {
                query += "AND tl.tip10_permitidopdv = 1";
            }

            return Query<TPLancamentoCaixa>(query, new { acao });
        }

        /// <summary>
        /// The shift number is the count of registers the PDV opened today plus one, so after two
        /// openings today it returns 3. The day comes from the application's clock, not the
        /// database's.
        /// </summary>
        public int GetTurnoAtual(long pdvid)
        {
            var query =
                "SELECT " +
                    "COUNT(fcv.fin05_id) + 1 " +
                "FROM fin05_caixas fcv " +
                $"WHERE fcv.cad05_id = {pdvid} " +
                $"AND CAST(fcv.fin05_datahoraabertura AS DATE) = '{DateTime.Now.ToSqlDateString()}'";

            return QueryFirstOrDefault<int>(query);
        }

        /// <summary>
        /// Returns the operator values typed into the totals rows, only those above zero and of
        /// types that allow blind entry.
        /// </summary>
        public dynamic GetValoresInformados(long caixaid)
        {
            var query =
                    "SELECT fct.fin06_id Id, " +
                        "fct.ent01_operadorid OperadorId, " +
                        "fct.fin06_valorinformado Valor " +
                    "FROM [fin06_caixas-totais] fct " +
                        "INNER JOIN tip10_lancamentoscaixa tl ON tl.tip10_id = fct.tip10_id " +
                    "WHERE " +
                        $"fct.fin05_id = {caixaid} " +
                        "AND fct.fin06_valorInformado > 0 " +
                        "AND tl.tip10_permitelancamentocego = 1";

            return Query(query);
        }

        /// <summary>
        /// Builds the register view of a sale from the sales repository, adding the fiscal document
        /// text.
        /// </summary>
        public VendaCaixaInfo GetVendaCaixaInfo(long vendaid)
        {
            using DocumentosVendasRepository reposVenda = new();
            // A missing sale throws here, before any other query.
            var venda = reposVenda.SearchTyped(null, vendaid) ?? throw new Exception("Não foi possível encontrar a venda");

            // "SEM DF-e" stays when the sale has no fiscal document; otherwise it becomes number,
            // model and series, such as 123- [65/1].
            var documentoFiscal = "SEM DF-e";
            if (venda.DocumentoFiscalId.HasValue)
            {
                var queryDocFiscal = "SELECT " +
                               "CONCAT(di.dfe01_numero,'- [',di.dfe01_modelo,'/',di.dfe01_serie,']') " +
                               "FROM dfe01_informacoes di " +
                               $"WHERE di.dfe01_id = {venda.DocumentoFiscalId};";

                documentoFiscal = QueryFirstOrDefault<string>(queryDocFiscal);
            }

            // The sale must belong to a register: CaixaId.Value throws when it is null. The value
            // is the products total, and TransacaoId fills both TipoOperacao and TransacaoId.
            return new()
            {
                CaixaId = venda.CaixaId.Value,
                VendedorId = venda.VendedorId,
                VendedorNome = venda.VendedorNome,
                Pagamentos = venda.Pagamentos,
                PdvId = venda.PDVId,
                Produtos = venda.Produtos,
                TipoOperacao = venda.TransacaoId,
                TransacaoId = venda.TransacaoId,
                VendaCodigo = venda.Codigo,
                VendaDFe = documentoFiscal,
                VendaId = venda.Id,
                VendaValor = venda.Total.TotalProdutos
            };
        }

        /// <summary>
        /// Sums the quantity sold per product in the register's sales with situation -1, only for
        /// products whose group has tip04_id = 1, along with the sale price set for the selling
        /// company.
        /// </summary>
        public IEnumerable<CaixaLeituraCombustivelPendencia> GetVolumeVendas(long caixaid)
        {
            var query =
                "SELECT dp.prd01_id ProdutoId, " +
                    "SUM (dp.dvs02_quantidade) VolumeVendido, " +
                    "rp.rel09_precovenda VPL " +
                "FROM dvs01_informacoes di " +
                    "INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id " +
                    "INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id " +
                    "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id AND pg.tip04_id = 1 " +
                    "INNER JOIN dbo.rel09_prd01xent01 rp ON rp.prd01_id = pp.prd01_id AND rp.ent01_empresaid = di.ent01_empresaid " +
                "WHERE " +
                    $"di.fin05_id = {caixaid} " +
                    "AND di.dvs01_situacao = -1 " +
                "GROUP BY dp.prd01_id, rp.rel09_precovenda";

            // Grouping by price as well as product returns one row per product and price pair.
            return Query<CaixaLeituraCombustivelPendencia>(query);
        }

        /// <summary>
        /// Inserts a register entry with both date columns set to the database's current time and
        /// the current user as the one who made the change.
        /// </summary>
        public bool GravaAlteracaoTotal(CaixaVendaLancamento lancamento)
        {
            var query =
                    "INSERT INTO dbo.[fin25_caixas-lancamentos] " +
                        "(fin05_id, " +
                        "fin25_data, " +
                        "fin25_dataalteracao, " +
                        "fin25_descricao, " +
                        "aux10_id, " +
                        "fin25_observacao, " +
                        "ent01_operadorid, " +
                        "tip10_id, " +
                        "fin25_valor, " +
                        "fin25_valororiginal, " +
                        "seg02_usuarioalteracaoid" +
                        ")" +
                    "VALUES" +
                        $"(${lancamento.CaixaId}, " +
                        "SYSDATETIME (), " +
                        "SYSDATETIME (), " +
                        "@Descricao, " +
                        "@DocumentoFinanceiroId, " +
                        "@Observacao" +
                        ", @OperadorId" +
                        ", @TipoId, " +
                        $"{lancamento.Valor.ToSql()}, " +
                        $"{lancamento.ValorOriginal.ToSql(true)}" +
                        $", '{UserId}')";

            // Null text fields are stored as empty strings; the operator id is converted to its
            // string form.
            DynamicParameters param = new();
            param.Add("@Descricao", lancamento.Descricao ?? string.Empty);
            param.Add("@DocumentoFinanceiroId", lancamento.DocumentoFinanceiroId ?? string.Empty);
            param.Add("@Observacao", lancamento.Observacao ?? string.Empty);
            param.Add("@OperadorId", $"{lancamento.OperadorId}");
            param.Add("@TipoId", lancamento.TipoId ?? string.Empty);

            this.ExecuteSqlCommand(query, CommandType.Text, param);

            // Returns true whenever the insert call returns; failures only surface as exceptions.
            return true;
        }

        /// <summary>
        /// Records an event on the register totals with the database time and current user;
        /// DocumentoFinanceiroId is written to the fin06_id column.
        /// </summary>
        public bool GravaEventosTotalCaixa(EventoTotalCaixaParams evento)
        {

            var query =
                        $"INSERT INTO dbo.[fin13_caixas-totais-eventos] " +
                        $"(fin05_id, fin06_id, ent01_operadorid, tip10_id, fin13_datahora, fin13_historico, seg02_id) VALUES " +
                        $"({evento.CaixaId}, @DocumentoFinanceiroId, @OperadorId, @TipoId, SYSDATETIME (), @Historico" +
                        $", '{UserId}')";

            DynamicParameters param = new();
            param.Add("@DocumentoFinanceiroId", evento.DocumentoFinanceiroId ?? string.Empty);
            param.Add("@OperadorId", evento.OperadorId ?? string.Empty);
            param.Add("@TipoId", evento.TipoId ?? string.Empty);
            param.Add("@Historico", evento.Historico ?? string.Empty);

            this.ExecuteSqlCommand(query, CommandType.Text, param);

            return true;
        }

        /// <summary>
        /// Reconciles, or undoes the reconciliation of, each register in a comma-separated list
        /// such as "12,15", inside one transaction.
        /// </summary>
        public bool HandleConciliacao(string caixaIds, string empresaId, bool conciliar)
        {
            // Both values are already quoted SQL literals for direct insertion; when undoing, the
            // update writes NULL instead and these stay null.
            var conciliarData = conciliar ? $"'{DateTime.Now:yyyy/MM/dd HH:mm:ss}'" : null;
            var conciliarEfetuadoPor = conciliar ? $"'{UserId}'" : null;
            using var trans = this.ModelContext.Database.BeginTransaction();
            using (TransacoesRepository repos = new(this.ModelContext))
            {
                // For each register the transaction record, the register's reconciliation columns
                // and the value transfer check are handled in that order.
                foreach (var caixaId in caixaIds.Split(','))
                {
                    // The last argument is the inverse of conciliar, so reconciling passes false
                    // and undoing passes true.
                    repos.HandleTransacao("CXA-CNC", caixaId, this.UserId.ToString(), !conciliar);

                    var query =
                        "UPDATE fin05_caixas " +
                        $"SET fin05_datahoraconciliacao = {(conciliar ? conciliarData : "NULL")}, " +
                        $"seg02_id_conciliacao = {(conciliar ? conciliarEfetuadoPor : "NULL")} " +
                        "WHERE fin05_id = @caixaId;";

                    DynamicParameters param = new();
                    param.Add("@caixaId", caixaId);

                    this.ExecuteSqlCommand(query, CommandType.Text, param);

                    VerificaTransferenciaValores(empresaId, caixaId, conciliar);
                }
                // Commit runs only after every id has been handled; an exception leaves the loop
                // and the using statement disposes the transaction without committing it.
                trans.Commit();
            }

            return true;
        }

        /// <summary>
        /// Marks an entry as checked or unchecked: one statement sets or clears the check date and
        /// user on the source row, and a second sets or clears compensation and reconciliation on
        /// the related current account movements.
        /// </summary>
        public bool HandleLancamentoCheckUnCheck(bool check, string id, string itemid, string tipoid)
        {

            string dfQuery = "";

            // By default the movements are found by origin "id-itemid" with document 'DH'; for id
            // 10 and item 2 that is "10-2".
            string dhQuery =
            "UPDATE fin09_movimentacoescc SET " +
                "fin09_datacompensacao = {0} , " +
                "fin09_dataconciliacao = {1} , " +
                "seg02_usuarioconciliacaoid = {2} " +
            "WHERE " +
                "fin09_origemid = CONCAT(@id, '-', @itemid) " +
                "AND aux10_id = 'DH'";


            // The doubled braces in the interpolated strings leave {0} and {1} in the text, so
            // string.Format below can fill them with the date and user or with NULL.
            switch (tipoid)
            {
                case OrigemMovimento.CMB:
                    dfQuery = $"UPDATE cmb06_abastecimentos SET cmb06_conferenciadata = {{0}} , seg02_conferenciausuario = {{1}} WHERE cmb06_id = @id";

                    break;

                case OrigemMovimento.DFE:
                    dfQuery = $"UPDATE dvs03_pagamentos SET dvs03_conferenciadata = {{0}} , seg02_conferenciausuario = {{1}} WHERE dvs01_id = @id AND dvs03_id = @itemid";

                    break;

                case OrigemMovimento.PRD:
                    dfQuery = $"UPDATE dvs02_produtos SET dvs02_conferenciadata = {{0}}, seg02_conferenciausuario = {{1}} WHERE dvs01_id = @id AND prd01_id = @itemid;";

                    break;

                case OrigemMovimento.NAD:
                    // With an empty itemid every row of the sale is updated; otherwise only the
                    // given item.
                    dfQuery = $"UPDATE dvs09_negociacoesad SET dvs09_conferenciadata = {{0}} , seg02_conferenciausuario = {{1}} WHERE dvs01_id = @id {(string.IsNullOrEmpty(itemid) ? string.Empty : " AND dvs02_id = @itemid")}";

                    break;

                // For these origins the movements are found by the register entry id instead of by
                // origin text, and the source row is that register entry.
                case OrigemMovimento.SDD:
                case OrigemMovimento.SGD:
                case OrigemMovimento.SUP:
                case OrigemMovimento.SGC:
                case OrigemMovimento.PAG:
                    dhQuery =
                    "UPDATE fin09_movimentacoescc SET " +
                        "fin09_datacompensacao = {0} , " +
                        "fin09_dataconciliacao = {1} , " +
                        "seg02_usuarioconciliacaoid = {2} " +
                    "WHERE " +
                        "fin25_id = @itemid";

                    dfQuery = $"UPDATE [fin25_caixas-lancamentos] SET fin25_conferenciadata = {{0}}, seg02_conferenciausuario = {{1}} WHERE fin05_id =  @id AND fin25_id = @itemid;";
                    break;

                case OrigemMovimento.TCP:
                    dfQuery = $"UPDATE dvs04_trocos SET   dvs04_conferenciadata = {{0}} , seg02_conferenciausuario = {{1}} WHERE dvs01_id = @id AND dvs04_id = @itemid AND aux10_id = 'PRE' ";

                    break;

                case OrigemMovimento.TIT:
                    dfQuery = $"UPDATE fin04_tituloslancamentos SET   fin04_dataconferencia = {{0}} , seg02_conferenciaid = {{1}} WHERE fin04_id = @itemid;";

                    break;

                case OrigemMovimento.VCL:
                    dfQuery = $"UPDATE [fin25_caixas-lancamentos] SET   fin25_conferenciadata = {{0}} , seg02_conferenciausuario = {{1}} WHERE fin25_id = @itemid;";

                    break;
            }

            DynamicParameters param = new();
            param.Add("@id", id);
            param.Add("@itemid", itemid);

            // Checking writes GETDATE() and the quoted user id; unchecking writes NULL in every
            // placeholder. Both statements run in either case, each as its own command.
            if (check)
            {
                this.ExecuteSqlCommand(string.Format(dfQuery,
                            "GETDATE()",
                            $"'{UserId}'"),
                            CommandType.Text, param
                );
                this.ExecuteSqlCommand(string.Format(dhQuery,
                            "GETDATE()",
                            "GETDATE()",
                            $"'{UserId}'"),
                            CommandType.Text, param
                );
            }
            else
            {
                this.ExecuteSqlCommand(string.Format(dfQuery,
                            "NULL",
                            "NULL"
                        ),
                        CommandType.Text, param);
                this.ExecuteSqlCommand(string.Format(dhQuery,
                            "NULL",
                            "NULL",
                            "NULL"),
                            CommandType.Text, param
                );
            }

            return true;
        }

        /// <summary>
        /// Says whether a withdrawal of valorSangria is allowed for the operator in this register.
        /// </summary>
        public bool LiberaSangriaCaixa(long caixaId, string empresaId, string operadorId, decimal valorSangria, bool verificarParametroEmpresa)
        {
            // When asked to, reads the company setting first; if the setting does not call for
            // validation, the withdrawal is allowed without checking amounts.
            if (verificarParametroEmpresa)
            {
                var queryPermissaoSangria =
                    "SELECT sp.sis08_validarsangrias " +
                    "FROM dbo.sis08_parametrosempresas sp " +
                    "WHERE sp.ent01_empresaid = @empresaId;";

                if (!QueryFirstOrDefault<bool>(queryPermissaoSangria, new { empresaId })) return true;
            }

            // The available amount is the operator's 'DH' payments in the register minus their
            // 'SGD' and 'SGC' entries there; with 500 received and 300 already taken, 200 is left.
            var queryValorPagamentoHaver =
                "WITH ValoresCaixa AS ( " +
                    "SELECT ISNULL (SUM (dp.dvs03_valor), 0) AS ValorDH " +
                    "FROM dbo.dvs01_informacoes di " +
                    "INNER JOIN dbo.dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id " +
                    "WHERE " +
                        $"di.fin05_id = {caixaId} " +
                        "AND di.ent01_empresaid = @empresaId " +
                        "AND di.ent01_operadorid = @operadorId " +
                        "AND dp.aux10_id = 'DH' " +
                ")" +
                "SELECT " +
                    "(SELECT ValorDH FROM ValoresCaixa) - ISNULL (SUM (fcl.fin25_valor), 0) " +
                "FROM dbo.[fin25_caixas-lancamentos] fcl " +
                "WHERE " +
                    $"fcl.fin05_id = {caixaId} " +
                    "AND fcl.ent01_operadorid = @operadorId " +
                    "AND (fcl.tip10_id = 'SGD'  OR fcl.tip10_id = 'SGC');";

            // Allowed when the available amount covers the request, equality included: with 200
            // left, 150 or 200 passes and 250 fails.
            return QueryFirstOrDefault<decimal>(queryValorPagamentoHaver, new { empresaId, operadorId }) >= valorSangria;
        }

    }
}
