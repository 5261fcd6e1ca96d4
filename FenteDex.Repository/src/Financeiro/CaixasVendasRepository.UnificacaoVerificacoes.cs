/*
 * Handles cash register work for a company: merging several registers into one, linking fuel
 * dispensings to sales, checking whether the latest register is open, and closing and opening the
 * daily treasury register. UnificaCaixas does most of the work. It creates the merged register,
 * saves it to get its Id, copies the fuel readings, and moves entries and documents from the old
 * registers onto the new one. The Entity Framework changes and the raw Dapper updates share one
 * connection and one transaction, so they commit or roll back together. Totals are recomputed only
 * after the commit.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Hangfire.Server;
using Newtonsoft.Json;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Repository.Combustiveis;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<BaseModels.Financeiro.CaixaVenda>
    {
        /// <summary>
        /// Merges the given registers into one new register and returns true. Any failure rolls
        /// back every change and rethrows the exception.
        /// </summary>
        public bool UnificaCaixas(List<BaseModels.Financeiro.Lists.CaixasVendasList> caixas, Guid operadorId)
        {
            // A null or empty list is rejected before any connection or transaction is opened.
            if (caixas == null || !caixas.Any())
            {
                throw new Exception("Não foram localizados caixas para unificação!");
            }

            // Builds the comma-separated Id list, for example "10, 12". It is used in the IN
            // clauses below and stored as OrigemRegistro on the merged register.
            var caixasList = caixas.Select(t => Convert.ToInt64(t.Id)).ToList();
            var caixaId = string.Join(", ", caixasList);

            var conn = ModelContext.Database.Connection;
            // The connection is opened here so the raw commands below run on the same open
            // connection the transaction is started on.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            using (var dbContextTransaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // The underlying transaction is passed to each Dapper call, so the raw updates
                    // commit or roll back with the Entity Framework changes.
                    var transaction = dbContextTransaction.UnderlyingTransaction;
                    // The merged register takes the earliest opening time and the latest closing
                    // time of the registers being merged.
                    var dataAbertura = Convert.ToDateTime(caixas.OrderBy(o => o.DataHoraAbertura).First().DataHoraAbertura).ToLocalTime();
                    var dataFechamento = Convert.ToDateTime(caixas.OrderByDescending(o=>o.DataHoraFechamento).First().DataHoraFechamento).ToLocalTime();

                    // Only calendar dates are compared, so a closing earlier in the day than the
                    // opening, on the same date, still passes.
                    if (dataFechamento.Date < dataAbertura.Date)
                    {
                        throw new Exception("Data de fechamento menor que a data de abertura!");
                    }

                    // Balances and totals are the sums over all registers, so opening balances of
                    // 100 and 50 give 150. Company and point of sale come from the first register,
                    // and the turn is the lowest one.
                    var novoCaixa = new BaseModels.Financeiro.CaixaVenda
                    {
                        DataAbertura = dataAbertura,
                        DataFechamento = dataFechamento,
                        EmpresaId = caixas.First().EmpresaId,
                        PDVId = caixas.First().PDVId,
                        OperadorId = operadorId,
                        SaldoAbertura = (decimal)caixas.Sum(s => s.SaldoAbertura),
                        SaldoCaixa = (decimal)caixas.Sum(s => s.SaldoCaixa),
                        TotalEntradas = (decimal)caixas.Sum(s => s.TotalEntradas),
                        TotalSaidas = (decimal)caixas.Sum(s => s.TotalSaidas),
                        TipoAlteracaoCaixa = "U",
                        TipoCaixa = "V",
                        Turno = caixas.OrderBy(o => o.Turno).First().Turno,
                        OrigemRegistro = caixaId
                    };

                    ModelContext.CaixasVenda.Add(novoCaixa);
                    // This save has to happen first, because the readings, entries and documents
                    // below all need the generated novoCaixa.Id.
                    ModelContext.SaveChanges();

                    //recupera os abastecimentos dos caixas envolvidos
                    var leituras = GetValoresLeiturasCombustiveis(caixaId, unificarPorBico: true);

                    // The readings are fetched per nozzle across all the merged registers and
                    // inserted under the new register's Id.
                    InserirLeiturasUnificadas(leituras, novoCaixa.Id, caixaId, conn, transaction);

                    foreach (var original in caixasList)
                    {
                        // Each old register records the merged register's Id in DestinoRegistro.
                        // An Id with no matching register is skipped, but its entries and
                        // documents are still moved.
                        var oldCaixa = ModelContext.CaixasVenda.Find(original);
                        if (oldCaixa != null)
                        {
                            oldCaixa.DestinoRegistro = novoCaixa.Id.ToString();
                        }

                        var lancamentos = ModelContext.CaixasVendaLancamentos.Where(l => l.CaixaId == original).ToList().ToList();
                        foreach (var lan in lancamentos)
                        {
                            lan.CaixaId = novoCaixa.Id;
                            // OrigemId keeps the entry's own Id after the entry is moved to the
                            // new register.
                            lan.OrigemId = lan.Id.ToString();
                        }

                        var documentos = ModelContext.DVInformacoes.Where(d => d.CaixaId == original).ToList().ToList();
                        foreach (var doc in documentos)
                        {
                            // OrigemRegistro must be set before CaixaId is overwritten, so that it
                            // keeps the old register's Id rather than the new one.
                            doc.OrigemRegistro = doc.CaixaId.ToString();
                            doc.CaixaId = novoCaixa.Id;
                        }
                    }

                    //transfere os movimentos das caixas originais para a unificada
                    ModelContext.SaveChanges();

                    // These updates run after the second SaveChanges and inside the same
                    // transaction. They move dispensings and document rows whose register Id is in
                    // the merged list.
                    Dapper.SqlMapper.Execute(conn, $"UPDATE cmb06_abastecimentos SET fin05_id = {novoCaixa.Id} WHERE fin05_id IN ({caixaId})", null, transaction, null, CommandType.Text);
                    Dapper.SqlMapper.Execute(conn, $"UPDATE dvs01_informacoes SET fin05_id = {novoCaixa.Id} WHERE fin05_id IN ({caixaId})", null, transaction, null, CommandType.Text);

                    dbContextTransaction.Commit();

                    //Atualiza totais de conclusão
                    GetTotaisCaixa(novoCaixa.Id, operadorId.ToString(), force: true);

                    return true;
                }
                catch (Exception e)
                {
                    // Rolls back, logs and rethrows with the original stack. The finally block
                    // closes the connection on both success and failure.
                    dbContextTransaction.Rollback();
                    Logger.Error(e);
                    throw;
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Wraps each StrFull in quotes and doubles any single quote, so O'X becomes 'O''X' and a
        /// null becomes ''. An empty input returns before any query runs.
        /// </summary>
        public List<AbastecimentoList> VerificaAbastecimentos(List<AbastecimentoList> abastecimentos)
        {
            var abastecimentosQueNaoProcessar = new List<AbastecimentoList>();
            using (var repo = new MonitoresCombustivelRepository())
            {
                var strFullWhereIn = abastecimentos.Select(x => "'" + (x.StrFull ?? string.Empty).Replace("'", "''") + "'");

                if (!strFullWhereIn.Any())
                {
                    return abastecimentosQueNaoProcessar;
                }

                var strFullSemVinculo = repo.VerificaAbastecimento(strFullWhereIn);

                // Only dispensings whose StrFull the monitor repository reports as unlinked, and
                // whose TipoUso is "VND", are linked to a sale.
                foreach (var abastecimento in abastecimentos.Where(x => strFullSemVinculo.Contains(x.StrFull)))
                {
                    if (abastecimento.TipoUso == "VND")
                    {
                        repo.VinculaAbastecimentoVenda(abastecimento);
                    }
                }
            }
            return abastecimentosQueNaoProcessar;
        }

        /// <summary>
        /// Looks at the most recently opened register of the company on or before the given date
        /// and returns true if it has no closing time. If no register exists, the default false is
        /// returned.
        /// </summary>
        public bool VerificaCaixaAberto(DateTime data, string empresaId)
        {
            var query = "SELECT TOP (1) IIF(fc.fin05_datahorafechamento IS NULL, 1, 0) FROM fin05_caixas fc WHERE " +
                        $"CAST(fc.fin05_datahoraabertura AS DATE) <= '{data:yyyy-MM-dd}' " +
                        $"AND fc.ent01_empresaid = @empresaId " +
                        $"ORDER BY fc.fin05_datahoraabertura DESC; ";

            return QueryFirstOrDefault<bool>(query, new { empresaId });
        }

        /// <summary>
        /// Runs the treasury checks in one transaction. When no treasury register from an earlier
        /// day is left open, it returns true at once and creates nothing.
        /// </summary>
        public bool VerificacaoCaixaTesourariaAberFech(PerformContext context, string empresaid)
        {
            using (var dbContextTransaction = this.ModelContext.Database.BeginTransaction())
            {
                try
                {

                    var criarCaixa = this.QueryFirstOrDefault<bool>($"SELECT 1 FROM dbo.fin05_caixas fc WHERE CAST(fc.fin05_datahoraabertura AS DATE) < '{DateTime.Now:yyyy-MM-dd} ' AND fc.fin05_datahorafechamento IS NULL AND fc.fin05_tipocaixa = 'T' AND fc.ent01_empresaid = @empresaid", new { empresaid });

                    if (!criarCaixa) { return true; }

                    var parametros = new DynamicParameters();
                    parametros.Add("empresaid", empresaid);
                    // Closes every treasury register from an earlier day that is still open, at
                    // 23:59:59 of its own opening date. A register opened at 08:15 on a given day
                    // is closed at 23:59:59 that same day.
                    this.ExecuteSqlCommand($"UPDATE dbo.fin05_caixas SET fin05_datahorafechamento = CONVERT(DATETIME, CONCAT(CONVERT(VARCHAR, CAST(fin05_datahoraabertura AS DATE)), ' 23:59:59')) WHERE CAST(fin05_datahoraabertura AS DATE) < '{DateTime.Now:yyyy-MM-dd}' AND fin05_tipocaixa = 'T' AND ent01_empresaid = @empresaid AND fin05_datahorafechamento IS NULL", CommandType.Text, parametros);

                    criarCaixa = this.QueryFirstOrDefault<bool>($"SELECT 1 FROM fin05_caixas cx WHERE CAST(cx.fin05_datahoraabertura AS DATE) = '{DateTime.Now:yyyy-MM-dd} ' AND fin05_tipocaixa = 'T' AND ent01_empresaid = @empresaid", new { empresaid });

                    // If a treasury register was already opened today, the closings are committed
                    // and no new register is created.
                    if (criarCaixa)
                    {
                        dbContextTransaction.Commit();
                        return true;
                    }

                    var operador = this.QueryFirstOrDefault<Guid?>("SELECT ent01_operadorcaixatesourariaid FROM sis08_parametrosempresas WHERE ent01_empresaid = @empresaid", new { empresaid });
                    // The treasury operator comes from the company parameters. Without it, the
                    // exception rolls back the closings made above.
                    if (!operador.HasValue) { throw new Exception("Operador de caixa da tesouraria não parametrizado!"); }

                    // Today's treasury register opens at 00:01 with zero balances on turn 1.
                    var caixaTesouraria = new BaseModels.Financeiro.CaixaVenda
                    {
                        DataAbertura = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 1, 0),
                        EmpresaId = Guid.Parse(empresaid),
                        FechamentoCaixaCego = false,
                        OperadorId = operador.Value,
                        SaldoAbertura = 0,
                        SaldoCaixa = 0,
                        TotalEntradas = 0,
                        TotalSaidas = 0,
                        TipoCaixa = "T",
                        Turno = 1
                    };

                    this.AddOrUpdate(caixaTesouraria);
                    dbContextTransaction.Commit();
                    return true;
                }
                catch
                {
                    dbContextTransaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the latest opening date-time for the company, or null if nothing matches. A null
        /// pdvId restricts the search to registers with no point of sale. Ordering is by date only,
        /// so the time returned among several registers opened on the same day is not fixed.
        /// </summary>
        public DateTime? VerificaUltimoCaixaAberto(string empresaId, int? pdvId = null, DateTime? dataCaixa = null)
        {
            string query = $"SELECT TOP 1 cv.fin05_datahoraabertura AS DataCaixa " +
                            $"FROM dbo.fin05_caixas cv " +
                            $"WHERE cv.ent01_empresaid = @empresaId ";
            if (dataCaixa != null)
            {
                query += $" AND CAST(cv.fin05_datahoraabertura AS DATE) = '{dataCaixa:yyyy-MM-dd}' ";
            }
            if (pdvId != null)
            {
                query += $" AND cv.cad05_id = {pdvId.Value} ";
            }
            else
            {
                query += " AND cv.cad05_id IS NULL ";
            }
            query += $"ORDER BY  CAST(cv.fin05_datahoraabertura AS DATE) DESC ";
            return Query<DateTime?>(query, new { empresaId }).FirstOrDefault();
        }
    }
}
