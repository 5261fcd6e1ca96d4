/*
 * Reads and writes the per-company ledger rows in fin14_movimentacoespc. It mixes Entity Framework
 * calls on ModelContext with raw SQL run through the inherited Query, ExecuteSqlCommand and
 * ToODataSource helpers. MovimentaPC runs the scripts linked to a transaction to produce ledger
 * rows. It first deletes the rows already stored for the same origins through
 * ExcluirMovimentacoes, then merges the new rows, or on a reversal only deletes.
 * GerarSaldoDiaAnterior and GerarAcumuladoMesAnterior each open their own database transaction and
 * do nothing unless yesterday has a MovimentacoesPCsBloqueadas record. The remaining methods are
 * read-only SQL reports that return amounts already formatted by SQL Server as 'N2' pt-br text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Web.Http.OData.Query;
using Dapper;
using System.Data;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Sistema;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;



namespace FenteDex.Repository.Financeiro
{
    public class MovimentacoesPCRepository : RepositoryBase<BaseModels.Financeiro.MovimentacaoPC>
    {
        #region Contrutores

        public MovimentacoesPCRepository() : base(null)
        {
        }

        public MovimentacoesPCRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        #endregion


        #region AddOrUpdate
        /// <summary>
        /// Every movement must belong to a company; the date is stamped here, then the base class
        /// stores the entity.
        /// </summary>
        public override object AddOrUpdate(BaseModels.Financeiro.MovimentacaoPC entity)
        {
            if (entity.EmpresaId == Guid.Empty)
            {
                throw new Exception("Empresa não informada");
            }
            
            // Overwrites any date the caller set with the current local time, so the day-based
            // grouping in the reports reflects when the row was saved, not a date chosen by the
            // caller.
            entity.DataHoraMovimento = DateTime.Now;

            return base.AddOrUpdate(entity);
           
        }
        #endregion

        #region Delete
        /// <summary>
        /// Before the movement itself is deleted, MovimentacoesCCs rows that point back to this id
        /// with Origem "LCX-AVS" are removed from the same context, so they are handled together
        /// with the base delete.
        /// </summary>
        public override bool Delete(string id)
        {
            // The query is deferred; the foreach below runs it, and each matching row is marked
            // for removal rather than deleted by raw SQL.
            var movimentacaoCC = from movimento in ModelContext.MovimentacoesCCs where movimento.OrigemId == id && movimento.Origem == "LCX-AVS" select movimento;
            foreach (var d in movimentacaoCC)
            {
                ModelContext.MovimentacoesCCs.Remove(d);
            }

            return base.Delete(id);
        }

        #endregion

        #region Métodos Particulares

        /// <summary>
        /// Deletes ledger rows of one transaction code (matched on sis06_id) for a comma-separated
        /// list of origin ids, optionally narrowed to one movement type and one account. Every id
        /// is sent as a named parameter, so quoted ids coming from MovimentaPC reach the database
        /// without their quotes.
        /// </summary>
        private void ExcluirMovimentacoes(string origem, string origemId, string acao = null, string planoContasId = null)
        {
            // Splits the list and strips spaces and single quotes from each id, e.g. "'12', '15',"
            // gives 12 and 15; blank pieces are dropped twice, by RemoveEmptyEntries and by the
            // where clause after trimming.
            var strIds = from id in origemId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                         select id.Trim().Trim('\'') into id
                where !string.IsNullOrEmpty(id)
                select id;

            var parametros = new DynamicParameters();
            parametros.Add("origem", origem);

            // The indexed Select adds one parameter per id as a side effect while building the
            // list text, e.g. ids 12 and 15 become @id0 = 12, @id1 = 15 and the text "@id0,@id1"
            // used inside IN (...).
            string ids = string.Join(",", strIds.Select((id, indice) =>
            {
                parametros.Add($"id{indice}", id);
                return $"@id{indice}";
            }));

            string sqlStatement = "DELETE FROM fin14_movimentacoespc WHERE sis06_id = @origem " +
                        $"AND fin14_origemid IN ({ids}) ";

            // Without an account id, rows of every account for these origins are deleted;
            // MovimentaPC uses this for reversals.
            if (!string.IsNullOrEmpty(planoContasId))
            {
                sqlStatement += "AND fin01_id = @planoContasId ";
                parametros.Add("planoContasId", planoContasId);
            }

            // Without an action, rows of both types are deleted, which is how the final reversal
            // cleanup in MovimentaPC calls it.
            if (!string.IsNullOrEmpty(acao))
            {
                sqlStatement += "AND fin14_tipo = @acao ";
                parametros.Add("acao", acao);
            }
            ExecuteSqlCommand(sqlStatement, CommandType.Text, parametros);
        }

        /// <summary>
        /// Tells whether today already has at least one movement flagged Anterior for the company.
        /// Day, month and year are compared separately through SqlFunctions.DatePart so the test
        /// runs in SQL and ignores the time of day.
        /// </summary>
        private bool GerarPartidaHoje(Guid empresaId)
        {
            var dataHoje = DateTime.Now.Date;
            // The select yields only true values, so FirstOrDefault returns true when a matching
            // row exists and false (the bool default) when none does.
            return ModelContext.MovimentacoesPCs
                .Where(c => 
                    c.EmpresaId == empresaId && 
                    SqlFunctions.DatePart("day", c.DataHoraMovimento) == SqlFunctions.DatePart("day", dataHoje) && 
                    SqlFunctions.DatePart("month", c.DataHoraMovimento) == SqlFunctions.DatePart("month", dataHoje) && 
                    SqlFunctions.DatePart("year", c.DataHoraMovimento) == SqlFunctions.DatePart("year", dataHoje) && 
                    c.Anterior
                    )
                .Select(c => c.Anterior)
                .FirstOrDefault();
        }

        #region Balancete Gerencial

        /// <summary>
        /// Lists every chart-of-accounts entry except those whose id ends in ".0000";
        /// MontagemBalanceteGerencial uses it as the full row set when every account must appear.
        /// </summary>
        private List<MovimentacaoPcDetalhada> ListagemPlanoContasParaMovimentacoes()
        {
            string sqlStatement = "SELECT pc.fin01_id PlanoDeContasId " +
                                  ",pc.fin01_descricao PlanoDeContasDescricao " +
                                  "FROM dbo.fin01_planodecontas pc " +
                                  "WHERE pc.fin01_id NOT LIKE '%.0000' ";

            return Query<MovimentacaoPcDetalhada>(sqlStatement).ToList();
        }
        
        /// <summary>
        /// Returns one row for the calendar month before the current server date: the month as
        /// MM/yyyy and the month's net result. That net result is the total of accounts starting
        /// 400, 401 or 402 minus the total of accounts starting 300, 301 or 310, formatted as 'N2'
        /// pt-br text; null when that month has no movements.
        /// </summary>
        private MovimentacoesPCList MovimentacaoPcMesAnterior(Guid empresaId)
        {
            // Each CASE turns a NULL sum into 0, so a month with movements on only one side still
            // subtracts correctly, e.g. 1200 on the 400 side and nothing on the 300 side gives
            // 1.200,00.
            string sqlStatement = "DECLARE @formatMonthYear VARCHAR(7) = 'MM/yyyy'; " +
                                  "SELECT FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) DataMovimento " +
                                  ",FORMAT(((SELECT " +
                                  "             CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                                  "             THEN SUM(mov1.fin14_valor) " +
                                  "             ELSE 0 " +
                                  "             END VALOR " +
                                  "       FROM dbo.fin14_movimentacoespc mov1 " +
                                  "        WHERE mov1.ent01_empresaid = @empresaId AND (mov1.fin01_planodecontasid LIKE '400%' OR " +
                                  "              mov1.fin01_planodecontasid LIKE '401%' OR " +
                                  "              mov1.fin01_planodecontasid LIKE '402%') AND " +
                                  "              FORMAT(mov1.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear)) - " +
                                  "      (SELECT " +
                                  "             CASE WHEN SUM(mov2.fin14_valor) IS NOT NULL " +
                                  "             THEN SUM(mov2.fin14_valor) " +
                                  "             ELSE 0 " +
                                  "             END VALOR " +
                                  "       FROM dbo.fin14_movimentacoespc mov2" +
                                  "       WHERE mov2.ent01_empresaid = @empresaId AND (mov2.fin01_planodecontasid LIKE '300%' OR " +
                                  "              mov2.fin01_planodecontasid LIKE '301%' OR " +
                                  "              mov2.fin01_planodecontasid LIKE '310%') AND " +
                                  "              FORMAT(mov2.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear))) " +
                                  ", 'N2', 'pt-br') ValorAcumulado " +
                                  "FROM dbo.fin14_movimentacoespc AS mov " +
                                  $"WHERE mov.ent01_empresaid = '{empresaId}' AND " +
                                  "FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) = FORMAT(CONVERT(DATE, DATEADD(m, -1, GETDATE())), @formatMonthYear) " +
                                  "GROUP BY FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) ";

            // The month is derived inside SQL from GETDATE(), so the database server's clock
            // decides which month is "previous", not the application's.
            return Query<MovimentacoesPCList>(sqlStatement, new { empresaId }).FirstOrDefault();
        }

        /// <summary>
        /// Builds the header row of BalanceteGerencial for one company and day. Valor is that day's
        /// net result: accounts starting 400, 401 or 402 minus accounts starting 300, 301 or 310.
        /// ValorAcumulado is the same net result summed from the first day of the month through
        /// that day. The closing date and user come from the matching fin15 record, if there is
        /// one.
        /// </summary>
        private BalanceteGerencial ObtemBalanceteGerencial(Guid empresaId, DateTime dataMovimento)
        {
            // In ValorAcumulado, the month/year filter already fixes month and year, so comparing
            // the dd/MM/yyyy strings with BETWEEN orders them by day alone, e.g. 01/05/yyyy to
            // 09/05/yyyy covers days 1 to 9.
            string sqlStatement = "DECLARE @formatDate VARCHAR(10) = 'dd/MM/yyyy'; " +
                              "DECLARE @formatMonthYear VARCHAR(7) = 'MM/yyyy'; " +
                              "SELECT FORMAT(mov.fin14_datahoramovimento, @formatDate) AS DataHoraMovimento " +
                              ",(SELECT " +
                              "         CASE WHEN FORMAT(bloq.fin15_datahorafechamento, @formatDate) IS NOT NULL " +
                              "         THEN FORMAT(bloq.fin15_datahorafechamento, @formatDate) " +
                              "         ELSE NULL " +
                              "         END AS DATAHORAMOVIMENTO " +
                              "   FROM dbo.[fin15_movimentacoespc-bloqueadas] AS bloq " +
                              "   WHERE bloq.ent01_empresaid = @empresaId AND FORMAT(bloq.fin15_datamovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate)) AS DataHoraConciliacao " +
                              ",FORMAT(((SELECT " +
                              "              CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov1.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND (mov1.fin01_planodecontasid LIKE '400%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '401%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '402%') AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate)) - " +
                              "       (SELECT " +
                              "              CASE WHEN SUM(mov2.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov2.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov2 " +
                              "        WHERE mov2.ent01_empresaid = @empresaId AND (mov2.fin01_planodecontasid LIKE '300%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '301%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '310%') AND " +
                              "               FORMAT(mov2.fin14_datahoramovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate))) " +
                              ", 'N2', 'pt-br') AS Valor " +
                              ",FORMAT(((SELECT " +
                              "              CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov1.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND (mov1.fin01_planodecontasid LIKE '400%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '401%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '402%') AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) AND " +
                              "               (FORMAT(mov1.fin14_datahoramovimento, @formatDate) BETWEEN " +
                              "                        FORMAT(DATEADD(MONTH, DATEDIFF(MONTH, 0,mov1.fin14_datahoramovimento), 0), @formatDate) AND " +
                              "                        FORMAT(mov.fin14_datahoramovimento, @formatDate)) ) - " +
                              "        (SELECT " +
                              "              CASE WHEN SUM(mov2.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov2.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov2 " +
                              "        WHERE mov2.ent01_empresaid = @empresaId AND (mov2.fin01_planodecontasid LIKE '300%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '301%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '310%') AND " +
                              "               FORMAT(mov2.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) AND " +
                              "               (FORMAT(mov2.fin14_datahoramovimento, @formatDate) BETWEEN " +
                              "                FORMAT(DATEADD(MONTH, DATEDIFF(MONTH, 0,mov2.fin14_datahoramovimento), 0), @formatDate) AND " +
                              "                FORMAT(mov.fin14_datahoramovimento, @formatDate))))  " +
                              ", 'N2', 'pt-br') AS ValorAcumulado " +
                              ",mov.fin14_anterior AS Partida " +
                              ",us.seg02_login AS Usuario FROM dbo.fin14_movimentacoespc AS mov " +
                              "LEFT JOIN dbo.[fin15_movimentacoespc-bloqueadas] AS bloq " +
                              "ON bloq.ent01_empresaid = @empresaId AND FORMAT(bloq.fin15_datamovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate) " +
                              "LEFT JOIN dbo.seg02_usuarios AS us ON us.seg02_id = bloq.seg02_usuarioid " +
                              $"WHERE mov.ent01_empresaid = '{empresaId}' AND " +
                              $"FORMAT(mov.fin14_datahoramovimento, @formatDate) = '{dataMovimento:dd'/'MM'/'yyyy}' " +
                              "GROUP BY FORMAT(mov.fin14_datahoramovimento, @formatDate), FORMAT(mov.fin14_datahoramovimento, @formatMonthYear), " +
                              "mov.fin14_anterior, us.seg02_login ";

            // The day is matched by text: dataMovimento is formatted with quoted slashes, so the
            // culture's date separator cannot change it, and it equals SQL's FORMAT 'dd/MM/yyyy'.
            // Because fin14_anterior is part of the GROUP BY, a day holding both flag values
            // yields two rows and only the first is returned; no rows gives null.
            return Query<BalanceteGerencial>(sqlStatement, new { empresaId }).FirstOrDefault();
        }

        /// <summary>
        /// Returns one row per account that moved on the given day, with four separate totals for
        /// that account and day. The opening debit and credit come from rows with fin14_anterior =
        /// 1 and types D and C; the day's debit and credit come from rows with fin14_anterior = 0.
        /// Account descriptions come from the joined fin01 table.
        /// </summary>
        private List<MovimentacaoPcDetalhada> ObtemMovimentacoesPcDetalhada(Guid empresaId, DateTime dataMovimento)
        {
            // All four subqueries are correlated on account and day and only vary the type and the
            // anterior flag, so each row's columns are independent sums; a missing combination
            // becomes 0 via the CASE, formatted as 0,00.
            string sqlStatement = "DECLARE @formatData VARCHAR(10) = 'dd/MM/yyyy'; " +
                              "SELECT FORMAT(mov.fin14_datahoramovimento, @formatData) AS DataHoraMovimento " +
                              ",mov.fin01_planodecontasid AS PlanoDeContasId " +
                              ",pc.fin01_descricao AS PlanoDeContasDescricao " +
                              ",FORMAT(((SELECT " +
                              "             CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "             THEN SUM(mov1.fin14_valor) " +
                              "             ELSE 0 " +
                              "             END AS VALOR " +
                              "         FROM dbo.fin14_movimentacoespc mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND mov1.fin01_planodecontasid = mov.fin01_planodecontasid AND " +
                              "               mov1.fin14_tipo = 'D' AND " +
                              "               mov1.fin14_anterior = 1 AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatData) = FORMAT(mov.fin14_datahoramovimento, @formatData))) " +
                              "       , 'N2', 'pt-br') AS SaldoAnteriorDevedor " +
                              ",FORMAT(((SELECT " +
                              "             CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "             THEN SUM(mov1.fin14_valor) " +
                              "             ELSE 0 " +
                              "             END AS VALOR " +
                              "         FROM dbo.fin14_movimentacoespc mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND mov1.fin01_planodecontasid = mov.fin01_planodecontasid AND " +
                              "               mov1.fin14_tipo = 'C' AND " +
                              "               mov1.fin14_anterior = 1 AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatData) = FORMAT(mov.fin14_datahoramovimento, @formatData))) " +
                              "       , 'N2', 'pt-br') As SaldoAnteriorCredor " +
                              ",FORMAT(((SELECT " +
                              "             CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "             THEN SUM(mov1.fin14_valor) " +
                              "             ELSE 0 " +
                              "             END AS VALOR " +
                              "         FROM dbo.fin14_movimentacoespc mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND mov1.fin01_planodecontasid = mov.fin01_planodecontasid AND " +
                              "               mov1.fin14_tipo = 'D' AND " +
                              "               mov1.fin14_anterior = 0 AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatData) = FORMAT(mov.fin14_datahoramovimento, @formatData))) " +
                              "       , 'N2', 'pt-br') AS ValorDebito " +
                              ",FORMAT(((SELECT " +
                              "             CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "             THEN SUM(mov1.fin14_valor) " +
                              "             ELSE 0 " +
                              "             END AS VALOR " +
                              "         FROM dbo.fin14_movimentacoespc mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND mov1.fin01_planodecontasid = mov.fin01_planodecontasid AND " +
                              "               mov1.fin14_tipo = 'C' AND " +
                              "               mov1.fin14_anterior = 0 AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatData) = FORMAT(mov.fin14_datahoramovimento, @formatData))) " +
                              "       , 'N2', 'pt-br') AS ValorCredito " +
                              "FROM dbo.fin14_movimentacoespc AS mov " +
                              "JOIN dbo.fin01_planodecontas AS pc ON mov.fin01_planodecontasid = pc.fin01_id " +
                              $"WHERE mov.ent01_empresaid = '{empresaId}' AND FORMAT(mov.fin14_datahoramovimento, @formatData) = '{dataMovimento:dd'/'MM'/'yyyy}' " +
                              "GROUP BY FORMAT(mov.fin14_datahoramovimento, @formatData), mov.fin01_planodecontasid, pc.fin01_descricao ";

            // Accounts missing from fin01_planodecontas are dropped by the inner JOIN even if they
            // have movements.
            return Query<MovimentacaoPcDetalhada>(sqlStatement, new { empresaId }).ToList();
        }

        /// <summary>
        /// Returns null when the day has no movements at all. Otherwise the header comes from
        /// ObtemBalanceteGerencial and Detalhamento is filled in one of two ways. By default every
        /// account from ListagemPlanoContasParaMovimentacoes is listed, with amounts copied from
        /// that day's detail rows. With somenteComMovimentacao, only accounts that moved that day
        /// are listed.
        /// </summary>
        public BalanceteGerencial MontagemBalanceteGerencial(Guid empresaId, DateTime dataMovimento, bool somenteComMovimentacao = false)
        {
            var balanceteGerencial = ObtemBalanceteGerencial(empresaId, dataMovimento);

            if (balanceteGerencial == null)
            {
                return null;
            }

            balanceteGerencial.SomenteComMovimentacao = somenteComMovimentacao;

            if (!somenteComMovimentacao)
            {
                // The full account list is the base, so accounts without movements stay in the
                // report with whatever default values their amount properties hold.
                balanceteGerencial.Detalhamento = ListagemPlanoContasParaMovimentacoes();
                var movimentacoesPcDetalhadas = ObtemMovimentacoesPcDetalhada(empresaId, dataMovimento);

                foreach (var item in balanceteGerencial.Detalhamento)
                {
                    // Rows from ListagemPlanoContasParaMovimentacoes carry only id and
                    // description, so company and day are set here for every listed account.
                    item.EmpresaId = empresaId;
                    item.DataHoraMovimento = dataMovimento;

                    // Matches on account id; since the detail query groups by account, at most one
                    // row per account is expected.
                    var movimentacaoPcDetalhada = movimentacoesPcDetalhadas.Where(p => p.PlanoDeContasId == item.PlanoDeContasId).FirstOrDefault();

                    if (movimentacaoPcDetalhada != null)
                    {
                        // Closing balances are opening plus the day's movement on each side, e.g.
                        // opening debit 100,00 plus day debit 30,00 gives SaldoDevedor 130,00; the
                        // credit side is computed the same way, without netting debit against
                        // credit.
                        item.SaldoDevedor = movimentacaoPcDetalhada.SaldoAnteriorDevedor + movimentacaoPcDetalhada.ValorDebito;
                        item.SaldoCredor = movimentacaoPcDetalhada.SaldoAnteriorCredor + movimentacaoPcDetalhada.ValorCredito;
                        item.SaldoAnteriorCredor = movimentacaoPcDetalhada.SaldoAnteriorCredor;
                        item.SaldoAnteriorDevedor = movimentacaoPcDetalhada.SaldoAnteriorDevedor;
                        item.ValorCredito = movimentacaoPcDetalhada.ValorCredito;
                        item.ValorDebito = movimentacaoPcDetalhada.ValorDebito;
                    }
                }
            }
            else
            {
                // Only accounts that moved that day are listed; the detail rows already carry
                // company-free data, so EmpresaId and DataHoraMovimento are not filled in this
                // branch.
                balanceteGerencial.Detalhamento = ObtemMovimentacoesPcDetalhada(empresaId, dataMovimento);

                foreach (var item in balanceteGerencial.Detalhamento)
                {
                    item.SaldoDevedor = item.SaldoAnteriorDevedor + item.ValorDebito;
                    item.SaldoCredor = item.SaldoAnteriorCredor + item.ValorCredito;
                }
            }

            return balanceteGerencial;
        }

        #endregion

        #region Relatório de Detalhamento Fluxo Caixa

        /// <summary>
        /// Lists the movements of one account on one day for the cash-flow detail report, with the
        /// origin transaction description and history text. The account description is looked up
        /// first; when agrupar is set, rows with the same date, origin, history and type are summed
        /// into one.
        /// </summary>
        public PlanoDeContasMovimentacao PlanoDeContasMovimentacao(Guid empresaId, string planoContasId, DateTime dataMovimento, bool agrupar = false)
        {
            var planoDeConta = default(BaseModels.Financeiro.PlanoDeConta);

            // The lookup repository is built on this repository's ModelContext and disposed right
            // after the single lookup.
            using (var repository = new PlanoDeContasRepository(ModelContext))
            {
                planoDeConta = repository.PlanoContasPorConta(planoContasId);
            }

            // A missing account still produces a model, only with a null description.
            var model = new PlanoDeContasMovimentacao()
            {
                Agrupar = agrupar,
                DataHoraMovimento = dataMovimento,
                EmpresaId = empresaId,
                PlanoDeContasId = planoContasId,
                PlanoDeContasDescricao = planoDeConta?.Descricao,
                Itens = new List<PlanoDeContaMovimentacaoItens>()
            };

            string sqlStatement = "DECLARE @format VARCHAR(10) = 'dd/MM/yyyy'; " +
                              "SELECT FORMAT(mov.fin14_datahoramovimento, @format) AS DataMovimento " +
                              ",tra.sis06_descricao AS Origem " +
                              ",mov.fin14_historico AS Historico ";

            if (agrupar)
            {
                // Grouped mode sums per type, because fin14_tipo is in the GROUP BY; each row then
                // fills only one side, e.g. two D rows of 10,00 and 15,00 with the same history
                // become Debito 25,00, Credito 0,00.
                sqlStatement += ",FORMAT(CASE WHEN mov.fin14_tipo = 'D' " +
                                "        THEN SUM(mov.fin14_valor) " +
                                "        ELSE 0 " +
                                "        END, 'N2', 'pt-br') AS Debito " +
                                ",FORMAT(CASE WHEN mov.fin14_tipo = 'C'" +
                                "      THEN SUM(mov.fin14_valor)" +
                                "      ELSE 0 " +
                                "      END, 'N2', 'pt-br') AS Credito ";
            }
            else
            {
                // Ungrouped mode yields one row per movement, with the amount on the column
                // matching its type and 0,00 on the other.
                sqlStatement += ",FORMAT(CASE WHEN mov.fin14_tipo = 'D' " +
                                "        THEN mov.fin14_valor " +
                                "        ELSE 0 " +
                                "        END, 'N2', 'pt-br') AS Debito " +
                                ",FORMAT(CASE WHEN mov.fin14_tipo = 'C'" +
                                "      THEN mov.fin14_valor" +
                                "      ELSE 0 " +
                                "      END, 'N2', 'pt-br') AS Credito ";
            }

            // The company id and date are written into the SQL text, while the account id goes as
            // the @planoContasId parameter supplied in the Query call below.
            sqlStatement += "FROM dbo.fin14_movimentacoespc AS mov " +
                            "JOIN dbo.sis06_transacoes AS tra ON tra.sis06_id = mov.sis06_id " +
                            $"WHERE mov.ent01_empresaid = '{empresaId}' " +
                            $"AND FORMAT(mov.fin14_datahoramovimento, @format) = '{dataMovimento:dd'/'MM'/'yyyy}' " +
                            "AND mov.fin01_planodecontasid = @planoContasId ";

            if (agrupar)
            {
                // This GROUP BY must list every non-aggregated column of the grouped SELECT, so it
                // is added only when the SUM columns are used.
                sqlStatement += "GROUP BY FORMAT(mov.fin14_datahoramovimento, @format) " +
                                ",tra.sis06_descricao " +
                                ",mov.fin14_historico " +
                                ",mov.fin14_tipo ";
            }

            model.Itens = Query<PlanoDeContaMovimentacaoItens>(sqlStatement, new { planoContasId }).ToList();

            return model;
        }

        #endregion

        /// <summary>
        /// Lists one row per day with movements in a date range, for OData paging and filtering
        /// through ToODataSource. Each row has the closing date, the day's net result, the
        /// month-to-date result and the Partida flag. Missing or MinValue bounds default to the
        /// first and last day of the current month.
        /// </summary>
        public ODataSource<MovimentacoesPCList> ODataList(ODataQueryOptions<MovimentacoesPCList> options, Guid empresaId, DateTime? dataInicial = null, DateTime? dataFinal = null)
        {
            if (!dataInicial.HasValue || dataInicial.Value == DateTime.MinValue)
            {
                // Default start is day 1 of the current month.
                dataInicial = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            }

            dataInicial = ((DateTime)dataInicial).SwitchToFirstTimeOfDay();

            if (!dataFinal.HasValue || dataFinal.Value == DateTime.MinValue)
            {
                // DaysInMonth gives the last day, e.g. 30 for a 30-day month, so the default range
                // covers the whole current month.
                dataFinal = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
            }

            dataFinal = ((DateTime)dataFinal).SwitchToLastTimeOfDay();

            // Dates are filtered with CONVERT(DATE, ...) on both sides, so only the calendar day
            // of the bounds matters, not their time of day. Partida takes the fin14_anterior flag
            // of the lowest fin14_id on each day as 1 or 0. The day results use the same
            // 400/401/402 minus 300/301/310 rule as ObtemBalanceteGerencial.
            string sqlStatement = ("DECLARE @formatDate VARCHAR(10) = 'dd/MM/yyyy'; " +
                              "DECLARE @formatMonthYear VARCHAR(7) = 'MM/yyyy'; " +
                              "SELECT FORMAT(mov.fin14_datahoramovimento, @formatDate) AS DataHoraMovimento " +
                              ",(SELECT " +
                              "         CASE WHEN FORMAT(bloq.fin15_datahorafechamento, @formatDate) IS NOT NULL " +
                              "         THEN FORMAT(bloq.fin15_datahorafechamento, @formatDate) " +
                              "         ELSE NULL " +
                              "         END AS DATAHORAMOVIMENTO " +
                              "   FROM dbo.[fin15_movimentacoespc-bloqueadas] AS bloq " +
                              "   WHERE bloq.ent01_empresaid = @empresaId AND FORMAT(bloq.fin15_datamovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate)) AS DataHoraConciliacao " +
                              ",FORMAT(((SELECT " +
                              "              CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov1.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND (mov1.fin01_planodecontasid LIKE '400%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '401%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '402%') AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate)) - " +
                              "       (SELECT " +
                              "              CASE WHEN SUM(mov2.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov2.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov2 " +
                              "        WHERE mov2.ent01_empresaid = @empresaId AND (mov2.fin01_planodecontasid LIKE '300%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '301%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '310%') AND " +
                              "               FORMAT(mov2.fin14_datahoramovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate))) " +
                              ", 'N2', 'pt-br') AS Valor " +
                              ",FORMAT(((SELECT " +
                              "              CASE WHEN SUM(mov1.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov1.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc AS mov1 " +
                              "         WHERE mov1.ent01_empresaid = @empresaId AND (mov1.fin01_planodecontasid LIKE '400%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '401%' OR " +
                              "               mov1.fin01_planodecontasid LIKE '402%') AND " +
                              "               FORMAT(mov1.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) AND " +
                              "               (FORMAT(mov1.fin14_datahoramovimento, @formatDate) BETWEEN " +
                              "                        FORMAT(DATEADD(MONTH, DATEDIFF(MONTH, 0,mov1.fin14_datahoramovimento), 0), @formatDate) AND " +
                              "                        FORMAT(mov.fin14_datahoramovimento, @formatDate)) ) - " +
                              "        (SELECT " +
                              "              CASE WHEN SUM(mov2.fin14_valor) IS NOT NULL " +
                              "              THEN SUM(mov2.fin14_valor) " +
                              "              ELSE 0 " +
                              "              END AS VALOR " +
                              "        FROM dbo.fin14_movimentacoespc mov2" +
                              "        WHERE mov2.ent01_empresaid = @empresaId AND (mov2.fin01_planodecontasid LIKE '300%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '301%' OR " +
                              "               mov2.fin01_planodecontasid LIKE '310%') AND " +
                              "               FORMAT(mov2.fin14_datahoramovimento, @formatMonthYear) = FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) AND " +
                              "               (FORMAT(mov2.fin14_datahoramovimento, @formatDate) BETWEEN " +
                              "                FORMAT(DATEADD(MONTH, DATEDIFF(MONTH, 0,mov2.fin14_datahoramovimento), 0), @formatDate) AND " +
                              "                FORMAT(mov.fin14_datahoramovimento, @formatDate))))  " +
                              ", 'N2', 'pt-br') AS ValorAcumulado " +
                              ",(SELECT TOP 1 " +
                              "         CASE WHEN mov3.fin14_anterior = 1 " +
                              "         THEN 1 " +
                              "         ELSE 0 " +
                              "         END AS PARTIDA " +
                              "   FROM dbo.fin14_movimentacoespc AS mov3 " +
                              "   WHERE mov3.ent01_empresaid = @empresaId AND FORMAT(mov3.fin14_datahoramovimento, @formatDate) = FORMAT(mov.fin14_datahoramovimento, @formatDate) " +
                              "   ORDER BY mov3.fin14_id) AS Partida "+
                              "FROM dbo.fin14_movimentacoespc AS mov " +
                              $"WHERE mov.ent01_empresaid = '{empresaId}' " +
                              "AND CONVERT(DATE, mov.fin14_datahoramovimento) >= CONVERT(DATE, @dataInicial) " +
                              "AND CONVERT(DATE, mov.fin14_datahoramovimento) <= CONVERT(DATE, @dataFinal) " +
                              "GROUP BY FORMAT(mov.fin14_datahoramovimento, @formatDate), FORMAT(mov.fin14_datahoramovimento, @formatMonthYear) " +
                              "ORDER BY DataHoraConciliacao, DataHoraMovimento ");

            // The anonymous object supplies @empresaId, @dataInicial and @dataFinal; the company
            // id is also written into the SQL text.
            return ToODataSource<MovimentacoesPCList>(sqlStatement, options, new { empresaId, dataInicial, dataFinal });
        }
       
        /// <summary>
        /// Opens a new month with the previous month's net result as a single D movement. It acts
        /// only when yesterday has a MovimentacoesPCsBloqueadas record and the current month has no
        /// movements yet for the company. Any failure rolls the transaction back, is logged and is
        /// rethrown as a plain Exception.
        /// </summary>
        public void GerarAcumuladoMesAnterior(Guid empresaId)
        {
            using (DbContextTransaction transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var diaOntem = DateTime.Now.AddDays(-1).Date;

                    // Without this record for yesterday nothing is done; returning inside the
                    // using disposes the uncommitted transaction, which Entity Framework rolls
                    // back.
                    var movimentacaoPCBloqueada = ModelContext.MovimentacoesPCsBloqueadas.Where(cb => cb.EmpresaId == empresaId && cb.DataMovimento == diaOntem).FirstOrDefault();

                    if (movimentacaoPCBloqueada == null)
                    {
                        return;
                    }

                    // Any movement already dated this month means the opening entry was produced
                    // before, so the insert below is skipped.
                    var qryPartidasHoje = ModelContext.MovimentacoesPCs.Where(bc => bc.DataHoraMovimento.Month == DateTime.Now.Month && bc.DataHoraMovimento.Year == DateTime.Now.Year && bc.EmpresaId == empresaId).FirstOrDefault();
                    
                    // Only the existence of a row is checked; an empty table throws, and the
                    // general catch below rolls back and rethrows it.
                    var qryPlanoDeContasFluxo = ModelContext.InformacoesDoSistema.Select(c => c).FirstOrDefault();

                    if (qryPlanoDeContasFluxo == null)
                    {
                        throw new Exception("Plano de contas não localizado (CAPITAL)!");
                    }

                    if (qryPartidasHoje == null)
                    {

                        MovimentacoesPCList mesAnterior = MovimentacaoPcMesAnterior(empresaId);

                        if (mesAnterior != null)
                        {
                            // A zero result adds no entry; this return also leaves the transaction
                            // uncommitted.
                            if (mesAnterior.ValorAcumulado == 0)
                            {
                                return;
                            }

                            // No account and an empty origin are set; the month's result is stored
                            // negated as type D, e.g. a result of 1.200 becomes Valor -1200.
                            var partidaMesAnterior = new BaseModels.Financeiro.MovimentacaoPC()
                            {
                                EmpresaId = empresaId,
                                DataHoraMovimento = DateTime.Now,
                                Origem = "",
                                OrigemId = "",
                                PlanoDeContasId = null,
                                Tipo = "D",
                                Valor =  Convert.ToDecimal(mesAnterior.ValorAcumulado) * -1, 
                                Historico = "Saldo Mês Anterior (" + mesAnterior.DataHoraMovimento+ ")",
                                Anterior = GerarPartidaHoje(empresaId)
                            };

                            // The entity is only added to the context here; the transaction is
                            // committed next.
                            ModelContext.MovimentacoesPCs.Add(partidaMesAnterior);
                        }
                    }
                    
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    // Validation errors are flattened into one message, one error per line, and
                    // that text is both logged and rethrown.
                    var warnings = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var message = string.Join("\n", warnings);
                    Logger.Error(message);
                    throw new Exception(message);
                }
                catch (DbUpdateException ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());

                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
            }

        }

        /// <summary>
        /// Copies the account balances of the company's last movement day onto each later day up to
        /// today, each copy flagged Anterior. This only happens when yesterday has a
        /// MovimentacoesPCsBloqueadas record and the last movement is not already dated today.
        /// </summary>
        public void GerarSaldoDiaAnterior(Guid empresaId)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var diaOntem = DateTime.Now.AddDays(-1).Date;
                    
                    var movimentacaoPCBloqueada = ModelContext.MovimentacoesPCsBloqueadas.Where(cb => cb.EmpresaId == empresaId && cb.DataMovimento == diaOntem).FirstOrDefault();

                    if(movimentacaoPCBloqueada == null)
                    {
                        return;
                    }

                    // The newest movement decides the last day with data; when the company has
                    // none, the method ends without committing and the transaction is rolled back
                    // on dispose.
                    var qryUltimoCaixa = ModelContext.MovimentacoesPCs.Where(c => c.EmpresaId == empresaId).OrderByDescending(c => c.DataHoraMovimento).FirstOrDefault();
                        
                    if (qryUltimoCaixa != null)
                    {
                        var dataMovimentacao = qryUltimoCaixa.DataHoraMovimento.Date;

                        // Today already has movements, so balances are treated as carried and
                        // nothing is added.
                        if (qryUltimoCaixa.DataHoraMovimento.Date == DateTime.Now.Date)
                        {
                            return;
                        }

                        // Selects the rows of that last day whose account id starts with 100.,
                        // 101., 110., 111., 200. or 210.; the day is compared by its DatePart
                        // values so time of day is ignored.
                        IQueryable<BaseModels.Financeiro.MovimentacaoPC> movimentacoesPc = ModelContext.MovimentacoesPCs.Where(c => c.EmpresaId == empresaId && SqlFunctions.DatePart("day", c.DataHoraMovimento) == SqlFunctions.DatePart("day", qryUltimoCaixa.DataHoraMovimento) && SqlFunctions.DatePart("month", c.DataHoraMovimento) == SqlFunctions.DatePart("month", qryUltimoCaixa.DataHoraMovimento) && SqlFunctions.DatePart("year", c.DataHoraMovimento) == SqlFunctions.DatePart("year", qryUltimoCaixa.DataHoraMovimento) && (c.PlanoDeContasId.StartsWith("100.") || c.PlanoDeContasId.StartsWith("101.") || c.PlanoDeContasId.StartsWith("110.") || c.PlanoDeContasId.StartsWith("111.") || c.PlanoDeContasId.StartsWith("200.") || c.PlanoDeContasId.StartsWith("210.")));

                        if (movimentacoesPc == null)
                        {
                            return;
                        }

                        // Copies start the day after the last movement day and run through today
                        // inclusive, e.g. last day 3 with today 6 gives copies dated 4, 5 and 6.
                        dataMovimentacao = dataMovimentacao.AddDays(1);

                        while ((dataMovimentacao) <= DateTime.Now.Date)
                        {
                            // Each pass enumerates the IQueryable again, so the source rows are
                            // re-read from the database once per day being filled.
                            foreach (var partidasCaixa in movimentacoesPc)
                            {
                                // Copies keep account, type and value; the date is midnight of the
                                // target day, and the history names the source day with
                                // dd/MM/yyyy.
                                var item = new BaseModels.Financeiro.MovimentacaoPC()
                                {
                                    EmpresaId = empresaId,
                                    DataHoraMovimento = dataMovimentacao,
                                    Origem = "",
                                    OrigemId = "",
                                    PlanoDeContasId = partidasCaixa.PlanoDeContasId,
                                    Tipo = partidasCaixa.Tipo,
                                    Valor = partidasCaixa.Valor,
                                    Anterior = true,
                                    Historico = $"SALDO DO DIA: {qryUltimoCaixa.DataHoraMovimento:dd/MM/yyyy}"
                                };
                                ModelContext.MovimentacoesPCs.Add(item);
                            }
                            
                            dataMovimentacao = dataMovimentacao.AddDays(1);
                        }

                        // Commit happens only on this path; the earlier returns leave the
                        // transaction uncommitted.
                        transaction.Commit();
                    }
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    var warnings = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var message = string.Join("\n", warnings);
                    Logger.Error(message);
                    throw new Exception(message);
                }
                catch (DbUpdateException ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());

                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Generates ledger rows for a transaction by running every script linked to the
        /// transaction id in rel33_tip14xtransacoes. Each script's rows get their type from the
        /// link's action. Rows without an account are resolved through
        /// PlanoDeContasSistemaRepository. Previous rows for the same origins are deleted and the
        /// new ones bulk merged, or on estorno only deleted, followed by a final delete by
        /// transaction and origin id.
        /// </summary>
        public void MovimentaPC(string transacaoid, string origem, string origemid, bool estorno = false)
        {
            using (var tipo14XPlanoContaRepository = new PlanoDeContasSistemaRepository())
            {
                // LIKE with wildcards on both sides matches any link whose rel33_transacoes text
                // contains the id anywhere.
                string sqlStatement = "SELECT rs.rel33_acao Acao" +
                                      ", rs.tip14_id TipoPCId" +
                                      ", rs.rel33_transacoes Transacaoid" +
                                      ", rs.rel33_scriptorigem ScriptOrigem FROM rel33_tip14xtransacoes rs " +
                                      "WHERE rs.rel33_transacoes LIKE '%' + @transacaoid + '%'";


                foreach (var param in Query<BaseModels.Relacionamentos.REL33_TIP14XTransacao>(sqlStatement, new { transacaoid }))
                {
                    // Prefixing the type id lets a single Split yield args[0] = TipoPCId and
                    // args[1] = the script, so string.Format fills {0} with the type id and {1}
                    // with the origin parameter; a '|' inside the script would cut the query text
                    // short.
                    param.ScriptOrigem = $"{param.TipoPCId}|{param.ScriptOrigem}";

                    var args = param.ScriptOrigem.Split('|');
                    var query = args[1];
                    // The origin id goes as the @origemid parameter; where the script has {1} inside a
                    // quoted literal ('{1}', '{1}-%'), the literal is closed around the parameter.
                    args[1] = query.Substring(0, Math.Max(query.IndexOf("{1}"), 0)).Count(c => c == '\'') % 2 == 0 ? "@origemid" : "' + @origemid + '";

                    // When {1} is absent, IndexOf gives -1, Math.Max turns it into 0, no quotes
                    // are counted and "@origemid" is passed but unused; the actual origin id is
                    // always bound as a parameter.
                    IEnumerable<BaseModels.Financeiro.MovimentacaoPC> registros = Query<BaseModels.Financeiro.MovimentacaoPC>(string.Format(query, args), new { origemid });
                    if (registros.Any())
                    {
                        registros.ForEach(x =>
                        {
                            // Types are set per row from the link's action: negative AJE-EST rows
                            // and MCC-AVS rows with document "DEP" get the opposite type and a
                            // positive value, e.g. action D with Valor -50 becomes C with 50; an
                            // action other than D or C is kept.
                            if (x.Origem == "AJE-EST" && x.Valor < 0)
                            {
                                x.Tipo = param.Acao == "D" ? "C" : param.Acao == "C" ? "D" : param.Acao;
                                x.Valor = Math.Abs(x.Valor);
                            }
                            else if (x.Origem == "MCC-AVS" && x.DocumentoFinanceiroId == "DEP")
                            {
                                x.Tipo = param.Acao == "D" ? "C" : param.Acao == "C" ? "D" : param.Acao;
                                x.Valor = Math.Abs(x.Valor);
                            }
                            else
                            {
                                x.Tipo = param.Acao;
                            }
                        });

                        // Rows without an account are grouped by RegistroId, so each record needs
                        // only one lookup for all its rows.
                        foreach (var item in registros.Where(x => string.IsNullOrEmpty(x.PlanoDeContasId))
                                     .GroupBy(x => x.RegistroId).ToList())
                        {
                            // First tries the account set for this record and type, then falls
                            // back to the one set for AppId.
                            string contaFin = tipo14XPlanoContaRepository.GetPlanoDeContaId(param.TipoPCId, item.Key) ??
                                        tipo14XPlanoContaRepository.GetPlanoDeContaId(param.TipoPCId, AppId);

                            if (contaFin == null)
                            {
                                // Rows left without an account are skipped by both the delete and
                                // the merge below, so they are not written.
                                Logger.Warn($"Não possível encontrar o plano de contas para o regitro ({item.Key}) do tipo: {param.TipoPCId}");
                                continue;
                            }

                            registros.Where(x => x.RegistroId == item.Key).ForEach(x => x.PlanoDeContasId = contaFin);
                        }

                        // One delete per account and origin; the ids are joined as quoted values,
                        // e.g. 'A1','A2', which ExcluirMovimentacoes unquotes and binds as
                        // parameters.
                        foreach (var grupo in registros.Where(x => !string.IsNullOrEmpty(x.PlanoDeContasId)).GroupBy(x => new { x.PlanoDeContasId, x.Origem })
                                     .Select(g => new
                                     {
                                         g.Key.PlanoDeContasId,
                                         g.Key.Origem,
                                         OrigemIds = string.Join(",", g.Select(x => "'" + x.OrigemId + "'").ToList())
                                     }).ToList())
                        {
                            if (estorno)
                            {
                                // Reversals delete rows of every account for these origins,
                                // limited only by the action type.
                                ExcluirMovimentacoes(origem: grupo.Origem, origemId: grupo.OrigemIds, acao: param.Acao);
                            }
                            else
                            {
                                // Regular runs delete only the matching account and type, so the
                                // merge below replaces exactly the rows being regenerated.
                                ExcluirMovimentacoes(origem: grupo.Origem, origemId: grupo.OrigemIds, acao: param.Acao, planoContasId: grupo.PlanoDeContasId);
                            }
                        }

                        if (!estorno)
                        {
                            // Only rows that got an account are merged; on estorno nothing is
                            // written back.
                            ModelContext.BulkMerge(registros.Where(x => !string.IsNullOrEmpty(x.PlanoDeContasId)));
                        }
                    }

                }

                if (estorno)
                {
                    // Takes the part of origemid before the first '-', or, if that part is empty,
                    // the part before the first '/', e.g. "123-4" gives "123" and "-5/6" gives
                    // "-5".
                    var origemValue = new[] { '-', '/' }.Select(d => origemid.Split(d).FirstOrDefault()).FirstOrDefault(part => !string.IsNullOrEmpty(part));
                    if (!string.IsNullOrEmpty(origemValue))
                    {
                        // This last delete passes the transaction id as the origin code with no
                        // type or account filter, removing every row of that transaction for the
                        // trimmed origin id.
                        ExcluirMovimentacoes(transacaoid, origemValue);
                    }
                }

            }
        }

        #endregion

    }
}
