/*
 * Splits a multi-day sales caixa into one caixa per calendar day, reverses such a split, creates
 * caixas manually for one day or a date range, and answers lookups about open caixas, reconciled
 * caixas and calibration dispensings. A split and its undo are linked through two columns. Each
 * child stores the origin id in fin05_origemregistro, and the origin stores the child ids as a
 * comma-separated list in fin05_destinoregistro, which the undo inlines into IN lists. The three
 * writing methods each open a transaction on ModelContext's database, roll it back on any
 * exception, log, and rethrow a plain Exception carrying the message. They call GetTotaisCaixa for
 * each caixa they create or restore: after the commit for split and generate, and before it for
 * undo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        /// <summary>
        /// Desfaz operação de desmembramento
        /// </summary>
        /// <param name="caixa"></param>
        /// <returns></returns>
        public Boolean DesfazerOperacao(CaixasVendasList caixa)
        {
            // Undoes a split. The given caixa must be one of the children, because the query below
            // reaches the origin through the child's fin05_origemregistro. A null argument throws
            // before any transaction is opened.
            if (caixa == null) throw new Exception("Não foi localizado o caixa para desfazer a operação solicitada!");

            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // Joins the child to its origin row, so the tuple gets the origin id and the
                    // origin's comma-separated child list. If nothing is found, the tuple is left
                    // without a positive origin id or a list, and the check below falls to the
                    // else branch.
                    var sql = $"SELECT fc.fin05_origemregistro, fcO.fin05_destinoregistro " +
                            $"FROM fin05_caixas fc " +
                            $"INNER JOIN fin05_caixas fcO ON fcO.fin05_id = fc.fin05_origemregistro " +
                            $"WHERE fc.fin05_id = @id;";
                    var retorno = QueryFirstOrDefault<(long origemregistro, string destinoregistro)>(sql, new { id = caixa.Id });

                    // Both parts are required: the origin id that rows move back into, and the
                    // child list that is inlined into every IN clause below. That list, for
                    // example "101,102,103", is written by DesmembrarCaixas. Otherwise the throw
                    // lands in the general catch, which rolls back and rethrows.
                    if(retorno.origemregistro > 0 && !String.IsNullOrEmpty( retorno.destinoregistro) )
                    {
                        // Atualiza lançamentos para os caixas origem e apaga origem nulo
                        var updlancamentos = "UPDATE dbo.[fin25_caixas-lancamentos] SET " +
                                            $"fin05_id = {retorno.origemregistro} " +
                                            $", fin25_origemid = NULL " +
                                            $"WHERE fin05_id IN ({retorno.destinoregistro})";
                        // Ledger entries of every child go back to the origin, and the
                        // fin25_origemid marker set during the split is cleared.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza venda de combustivel para caixa origem e apaga origem nulo
                        updlancamentos = "UPDATE dbo.dvs01_informacoes SET " +
                                            $"fin05_id = {retorno.origemregistro} " +
                                            $", dvs01_origemregistro = NULL " +
                                            $"WHERE fin05_id IN ({retorno.destinoregistro})";
                        // Sales records (dvs01) of the children return to the origin and lose
                        // their dvs01_origemregistro marker, mirroring the split.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza documentos financeiros caixa origem
                        updlancamentos = "UPDATE fin10_documentofinanceiroinfo " +
                                         $"SET fin05_id = {retorno.origemregistro} " +
                                         "FROM (" +
                                         "SELECT fd.fin10_id Id,  di.fin05_id CaixaId " +
                                         "                     FROM fin10_documentofinanceiroinfo fd" +
                                         "                          INNER JOIN dvs03_pagamentos dp ON dp.fin10_id = fd.fin10_id " +
                                         "                          INNER JOIN dvs01_informacoes di ON di.dvs01_id = dp.dvs01_id" +
                                         $"                    WHERE fd.fin05_id IN ({retorno.destinoregistro})) l " +
                                         "WHERE fin10_id = l.Id;";

                        // The inner joins limit the move to financial documents still on a child
                        // that are tied to a payment (dvs03) of a sales record (dvs01).
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza abastecimentos
                        updlancamentos = "UPDATE cmb06_abastecimentos " +
                                         $"SET fin05_id = {retorno.origemregistro} " +
                                         $"WHERE fin05_id IN ({retorno.destinoregistro})";

                        // All dispensing rows of the children move back, so the reading
                        // recalculation that follows sees the origin's full set.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza leituras de combustiveis origem 
                        updlancamentos = "UPDATE [fin23_caixas-leiturasdecombustiveis] SET " +
                                         "fin23_abertura = l.Abertura, " +
                                         "fin23_fechamento = l.Fechamento, " +
                                         "fin23_afericao = l.Afericao, " +
                                         "fin23_volumevendido = (l.Fechamento - l.Abertura - l.Afericao) " +
                                         "FROM (SELECT ca.cmb02_id BicoId, MIN (ca.cmb06_encerranteinicial) Abertura, " +
                                         "                      MAX (ca.cmb06_encerrantefinal) Fechamento, " +
                                         "                      SUM (IIF(ca.cmb06_tipouso = 'AFR', ca.cmb06_quantidade, 0)) Afericao " +
                                         "FROM cmb06_abastecimentos ca " +
                                         $"WHERE ca.fin05_id = {retorno.origemregistro} " +
                                         "GROUP BY ca.cmb02_id) l " +
                                         $"WHERE fin05_id = {retorno.origemregistro} " +
                                         "AND cmb02_id = l.BicoId;";

                        // Rebuilds the origin's pump readings per nozzle (cmb02_id). Opening is
                        // the lowest start totalizer, closing the highest end totalizer,
                        // calibration the sum of AFR quantities, and volume sold is closing minus
                        // opening minus calibration. Example: rows 1000→1050 and 1050→1120 with
                        // one AFR of quantity 20 give opening 1000, closing 1120, calibration 20
                        // and volume 100. Only reading rows that already exist on the origin for a
                        // nozzle are updated; nothing is inserted.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza data fechamentos origem
                        var updFechamentosCaixaOrigem = "UPDATE fin05_caixas " +
                                                         "SET fin05_datahorafechamento = l.DataFechamento " +
                                                         "FROM (SELECT MAX (fc.fin05_datahorafechamento) DataFechamento " +
                                                         "FROM fin05_caixas fc " +
                                                          $"WHERE fc.fin05_origemregistro = '{retorno.origemregistro}') l " +
                                                          $"WHERE fin05_id = {retorno.origemregistro};";

                        // Sets the origin's closing time to the latest closing among the caixas
                        // pointing to it through fin05_origemregistro. This must run before the
                        // children are deleted, or MAX would see no rows and write NULL.
                        ExecuteSqlCommand(updFechamentosCaixaOrigem, CommandType.Text, null);

                        // Apaga totais
                        var delCaixaTotais = "DELETE FROM [fin06_caixas-totais] " +
                                             $"WHERE fin05_id IN ({retorno.destinoregistro})";

                        // Totals and fuel readings of the children are removed before the child
                        // caixa rows themselves, so no row is left referring to a deleted caixa
                        // id.
                        ExecuteSqlCommand(delCaixaTotais, CommandType.Text, null);

                        // Apaga leituras de combustiveis
                        var delCaixaLeitura = "DELETE FROM [fin23_caixas-leiturasdecombustiveis] " +
                                              $"WHERE fin05_id IN ({retorno.destinoregistro})";

                        ExecuteSqlCommand(delCaixaLeitura, CommandType.Text, null);

                        // Apaga caixa destino
                        var delCaixa = "DELETE FROM fin05_caixas " +
                                        $"WHERE fin05_id IN ({retorno.destinoregistro})";

                        // Child caixas are deleted only at this point, after every dependent row
                        // has been moved back or removed.
                        ExecuteSqlCommand(delCaixa, CommandType.Text, null);

                        // atualiza caixa origem lançando null no destino registro
                        var updOrigemRegistro = "UPDATE fin05_caixas " +
                                                $"SET fin05_destinoregistro = NULL WHERE fin05_id = {retorno.origemregistro}";

                        // Clearing fin05_destinoregistro removes the child list that
                        // DesmembrarCaixas wrote, so the origin no longer records any children.
                        ExecuteSqlCommand(updOrigemRegistro, CommandType.Text, null);

                        // GetTotaisCaixa runs for the restored origin while the transaction is
                        // still open, before Commit. If it throws, the catch rolls back every move
                        // above.
                        GetTotaisCaixa(retorno.origemregistro, "%");

                        transaction.Commit();
                    }
                    else throw new Exception("Caixa origem não localizado!");

                    // Reached only after the commit, since the else branch throws; the method
                    // never returns false.
                    return true;
                }
                catch (DbEntityValidationException ev)
                {
                    transaction.Rollback();

                    // On validation failures, every entity validation message is joined with
                    // newlines, logged, and rethrown as a plain Exception, so callers get only the
                    // text.
                    var erros = ev.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", erros);
                    this.Logger.Error(fullErrorMessage);

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    // Update failures are logged with the full exception but rethrown as a new
                    // Exception built from FullMessageException, so the original exception type is
                    // not passed on.
                    transaction.Rollback();

                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    // Any other failure, including the explicit throws in the try block, ends the
                    // same way: rollback, log, and rethrow with the flattened message.
                    transaction.Rollback();
                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Desmembra caixas de venda com datas superiores a dataabertura do caixa
        /// </summary>
        public Boolean DesmembrarCaixas(CaixasVendasList caixaorigem)
        {
            // Moves each calendar day's rows from the origin caixa into a new caixa for that day,
            // between the origin's opening and closing. caixaorigem.Id is a numeric string: it is
            // parsed here for the SQL, and kept as a string for OrigemRegistro.
            if (caixaorigem == null) throw new Exception("Não foi localizado o caixa para desmembramento!");

            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    long caixaOrigemId = long.Parse(caixaorigem.Id);
                    var listacaixassubmit = new List<long>();
                    // Both ends are converted to local time before their dates are taken, so the
                    // day boundaries used below are local days.
                    var inicial = Convert.ToDateTime(caixaorigem.DataHoraAbertura).ToLocalTime();
                    var final = Convert.ToDateTime(caixaorigem.DataHoraFechamento).ToLocalTime();

                    // Counts calendar-date differences, not 24-hour spans. Opening on day D at
                    // 22:00 and closing on D+1 at 06:00 gives 1, so the loop runs twice (i = 0 and
                    // 1).
                    var totaldias = (final.Date - inicial.Date).Days;

                    // loop para percorrer os dias necessários para desmembrar
                    for (int i = 0; i <= totaldias; i++)
                    {
                        // data para filtrar o caixa
                        var dataInicial = inicial.AddDays(i);
                        // dataFinal starts at the origin's closing and steps back one day at a
                        // time until it falls on dataInicial's date, keeping the closing time of
                        // day. Example: opening D 08:00 and closing D+2 18:00 give three caixas,
                        // each running 08:00–18:00 on D, D+1 and D+2.
                        var dataFinal = final;

                        // procura a última data válida dentro do dia para ser datafechamento
                        while (dataInicial.Date != dataFinal.Date)
                            dataFinal = dataFinal.AddDays(-1);

                        // monta a entidade a ser instanciada
                        var novocaixa = new CaixaVenda
                        {
                            DataAbertura = inicial.AddDays(i),
                            EmpresaId = caixaorigem.EmpresaId,
                            DataFechamento = dataFinal,
                            OperadorId = caixaorigem.OperadorId,
                            PDVId = caixaorigem.PDVId,
                            SaldoAbertura = (decimal)caixaorigem.SaldoAbertura,
                            SaldoCaixa = 0,
                            TotalEntradas = 0,
                            TotalSaidas = 0,
                            TipoAlteracaoCaixa = "D",       // protedido contra automaticos
                            TipoCaixa = caixaorigem.TipoCaixa,
                            Turno = caixaorigem.Turno,
                            OrigemRegistro = caixaorigem.Id
                        };

                        // inclui o caixa
                        AddOrUpdate(novocaixa);
                        // Each new caixa copies the origin's opening balance, starts with zero
                        // totals, is flagged "D" and points back through OrigemRegistro. The SQL
                        // below embeds novocaixa.Id, so it relies on the id being set once
                        // AddOrUpdate returns. The id is also collected for the origin's child
                        // list and for the totals pass after the commit.
                        listacaixassubmit.Add(novocaixa.Id);

                        // Atualiza lançamentos dos caixas no intervalo data inicial e data final
                        var updlancamentos = "UPDATE dbo.[fin25_caixas-lancamentos] SET " +
                                            $"fin05_id = {novocaixa.Id} " +
                                            $",fin25_origemid = '{caixaOrigemId}' " +
                                            $"WHERE fin05_id = {caixaOrigemId} " +
                                            $"AND CAST(fin25_data AS DATE) BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' ";
 
                        // Moves the origin's ledger entries dated on this day to the new caixa and
                        // records the origin id in fin25_origemid, which DesfazerOperacao clears
                        // again. dataInicial and dataFinal share one date here, so the BETWEEN
                        // covers exactly that day. Only rows still on the origin match, so no row
                        // is claimed by two days.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza lançamentos dos abastecimentos de combustíveis
                        updlancamentos = "UPDATE dbo.dvs01_informacoes SET " +
                                            $"fin05_id = {novocaixa.Id} " +
                                            $",dvs01_origemregistro = '{caixaOrigemId}' " +
                                            $"WHERE fin05_id = {caixaOrigemId} " +
                                            $"AND CAST(dvs01_datahoramovimento AS DATE) BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}' ";

                        // Same move for the day's sales records (dvs01), keyed on their movement
                        // date; these rows drive the next two updates.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza documentos financeiros
                        updlancamentos = "UPDATE fin10_documentofinanceiroinfo " +
                                         "SET fin05_id = l.CaixaId " +
                                         "FROM (SELECT fd.fin10_id Id, " +
                                         "  di.fin05_id CaixaId " +
                                         "  FROM dvs01_informacoes di " +
                                         "  INNER JOIN dvs03_pagamentos dp ON di.dvs01_id = dp.dvs01_id " +
                                         "  INNER JOIN fin10_documentofinanceiroinfo fd ON dp.fin10_id = fd.fin10_id " +
                                         $" WHERE di.fin05_id = {novocaixa.Id}) l " +
                                         "WHERE fin10_id = l.Id;";

                        // Each financial document paid through a sales record now on the new caixa
                        // follows that record. The subquery pairs document ids with the record's
                        // caixa id, which is the new caixa.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza abastecimentos de combustíveis
                        updlancamentos = "UPDATE cmb06_abastecimentos " +
                                         "SET fin05_id = l.CaixaId " +
                                         "FROM (SELECT ca.cmb06_id Id," +
                                         "  di.fin05_id CaixaId " +
                                         "  FROM dvs01_informacoes di " +
                                         "  INNER JOIN cmb06_abastecimentos ca ON di.dvs01_id = ca.dvs01_id " +
                                         $" WHERE di.fin05_id = {novocaixa.Id}) l " +
                                         "WHERE cmb06_id = l.Id;";

                        // Dispensing rows linked to those sales records (cmb06.dvs01_id) follow
                        // them the same way. Dispensings without a sales record move only if they
                        // are calibrations (next step); any others stay on the origin.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Atualiza aferições baseadas no tipo de uso e na hora da inclusão
                        updlancamentos = "UPDATE cmb06_abastecimentos " +
                                         $"SET fin05_id = {novocaixa.Id} " +
                                         "FROM (SELECT  ca.cmb06_id Id" +
                                         "              FROM cmb06_abastecimentos ca" +
                                         "                  INNER JOIN cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id" +
                                         $"             WHERE cm.ent01_empresaid = '{caixaorigem.EmpresaId}' " +
                                         $"             AND ca.fin05_id = {caixaOrigemId} " +
                                         $"             AND CAST(ca.cmb06_datahoramovimento AS DATE) BETWEEN '{dataInicial:yyyy-MM-dd}' AND '{dataFinal:yyyy-MM-dd}'" +
                                         "              AND ca.cmb06_tipouso = 'AFR') l " +
                                         "WHERE cmb06_id = l.Id;";

                        // Calibration dispensings (AFR) have no sale to follow, so they are picked
                        // by date instead. They must still be on the origin, on a monitor of the
                        // origin's company, and have a movement date on this day.
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);

                        // Agrupa os abastecimentos e insere as leituras dos combustíveis para o caixa
                        updlancamentos = "INSERT INTO [fin23_caixas-leiturasdecombustiveis] (fin05_id, cmb02_id, fin23_abertura, fin23_afericao, fin23_ajuste, fin23_biconumero, fin23_bomba, fin23_codigomonitor, fin23_customedio, fin23_fechamento, prd01_id, fin23_tanque, est09_id, fin23_volumevendido, fin23_vpl) " +
                                         "SELECT ca.fin05_id, ca.cmb02_id, MIN (ca.cmb06_encerranteinicial), SUM (IIF(ca.cmb06_tipouso = 'AFR', ca.cmb06_quantidade, 0)), 0, ca.cmb06_bico, " +
                                         " REPLACE(STR(ca.cmb06_bomba, 2), SPACE(1), '0') , ca.cmb06_bicocodigomonitor, AVG(dbo.FN_CustoAtualProduto (cm.ent01_empresaid, ca.prd01_id, ca.cmb06_datahoramovimento)), MAX (ca.cmb06_encerrantefinal), ca.prd01_id, ca.cmb06_tanque, cb.est09_id, " +
                                         "SUM (IIF(ca.cmb06_tipouso = 'VND', ca.cmb06_quantidade, 0)), AVG (ca.cmb06_vplaplicada)" +
                                         "FROM cmb06_abastecimentos ca INNER JOIN cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id " +
                                         "INNER JOIN cmb02_bicos cb ON cb.cmb02_id = ca.cmb02_id " +
                                        $"WHERE ca.fin05_id = {novocaixa.Id} " +
                                         "GROUP BY ca.fin05_id, ca.cmb02_id, ca.cmb06_bico, REPLACE(STR(ca.cmb06_bomba, 2), SPACE(1), '0') , ca.cmb06_bicocodigomonitor, ca.prd01_id, ca.cmb06_tanque, cb.est09_id"; 

                        // Inserts the new caixa's pump readings from the dispensing rows it now
                        // holds, one row per nozzle with its pump, tank, product and stock ids.
                        // Each row takes the lowest start and highest end totalizer, calibration
                        // as the AFR sum, volume sold as the VND sum, adjustment 0, and averages
                        // of the current product cost and the applied VPL. The pump number is
                        // padded to two digits: STR right-aligns 5 in width 2 and the space
                        // becomes a zero, giving "05".
                        ExecuteSqlCommand(updlancamentos, CommandType.Text, null);
                    }
                    // Pending context changes are saved before the raw update of the origin and
                    // before the commit.
                    this.ModelContext.SaveChanges();
                    // atualiza registro o caixa origem para saber que foi desmembrado
                    var updOrigemRegistro = $"UPDATE dbo.fin05_caixas SET fin05_destinoregistro = '{string.Join(",", listacaixassubmit)}' WHERE " +
                                            $"fin05_id = {caixaOrigemId}";

                    // Records the child ids on the origin as a comma-separated list, for example
                    // "101,102,103", which DesfazerOperacao inlines into its IN clauses. The
                    // origin keeps whatever rows matched no day above.
                    ExecuteSqlCommand(updOrigemRegistro, CommandType.Text, null);
                    
                    transaction.Commit();

                    foreach (var item in listacaixassubmit)
                    {
                        // GetTotaisCaixa runs for each new caixa only after the commit, so these
                        // calls are outside the transaction.
                        GetTotaisCaixa(item, "%");
                    }

                    // Always true when it returns; failures surface only as exceptions.
                    return true;
                }
                catch (DbEntityValidationException ev)
                {
                    transaction.Rollback();

                    // Same handling as the undo method: rollback, then the joined validation
                    // messages are logged and rethrown as a plain Exception.
                    var erros = ev.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", erros);
                    this.Logger.Error(fullErrorMessage);

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    transaction.Rollback();

                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Retorna se a empresa tem caixa aberto 
        /// </summary>
        /// <param name="empresaId"></param>
        /// <returns></returns>
        public bool ExisteCaixaAberto(String empresaId, String tipoCaixa = "V")
        {
            // Answers whether the company has at least one caixa of the given type with no closing
            // time.
            var sql = "SELECT TOP 1 cv.fin05_id " +
                      "FROM dbo.fin05_caixas cv " +
                      "WHERE cv.ent01_empresaid = @empresaId " +
                       "AND cv.fin05_datahorafechamento IS NULL " +
                      "AND cv.fin05_tipocaixa = @tipoCaixa ";
 
            // For treasury type "T", only caixas opened today or earlier count, using the
            // process's local date; other types ignore the opening date.
            if (tipoCaixa == "T")
                sql += $"AND CAST(cv.fin05_datahoraabertura AS DATE) <= '{DateTime.Now.Date:yyyy-MM-dd}' ";

            sql += " ORDER BY  CAST(cv.fin05_datahoraabertura AS DATE) DESC ";
            
            // The ORDER BY does not change the answer. FirstOrDefault on an empty result gives a
            // null long?, so HasValue is false when nothing matches.
            return Query<long?>(sql, new { empresaId, tipoCaixa }).FirstOrDefault().HasValue;
        }

        /// <summary>
        /// Retorna se existe caixa conciliado para a empresa
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="caixaid"></param>
        /// <returns></returns>
        public bool ExisteCaixaConciliado(string empresaid, long caixaid, bool dataposterior = true)
        {
            // Looks for a reconciled caixa of the same company, meaning both the reconciliation
            // user and time are set. Its id must be greater than caixaid when dataposterior is
            // true, or smaller when it is false. Ids are compared, not dates, and caixaid itself
            // never matches either way.
            string sql = "SELECT * FROM dbo.fin05_caixas fc WHERE " +
                        $"fc.fin05_id {(dataposterior ? " > " : " < ")} {caixaid} " +
                        "AND fc.ent01_empresaid = @empresaid " +
                        "AND fc.seg02_id_conciliacao IS NOT NULL " +
                        "AND fc.fin05_datahoraconciliacao IS NOT NULL ";

            // Only whether any row exists matters; one match is enough for true.
            return Query(sql, new { empresaid }).Count() > 0;
        }

        /// <summary>
        /// Gera um novo caixa de venda
        /// </summary>
        /// <param name="caixa"></param>
        /// <returns></returns>
        public bool GerarNovoCaixa(CaixaVendaAssistente caixa)
        {
            // Creates caixas flagged "M" for manual entry, either for a single day (TipoData 0) or
            // one per day of a range, all inside one transaction.
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var lista = new List<long>();
                    var operadorId = caixa.OperadorId;
                    // HoraAbertura and HoraFechamento are read as "HH:mm": characters 0–1 are the
                    // hours and 3–4 the minutes, so "07:30" becomes 7 h 30 min. A shorter string
                    // throws in Substring and ends in the catch with a rollback.
                    var horaAbertura = new TimeSpan(Convert.ToInt16(caixa.HoraAbertura.Substring(0, 2)), Convert.ToInt16(caixa.HoraAbertura.Substring(3, 2)), 0);
                    var horaFechamento = new TimeSpan(Convert.ToInt16(caixa.HoraFechamento.Substring(0, 2)), Convert.ToInt16(caixa.HoraFechamento.Substring(3, 2)), 0);

                    // Single-day mode throws when the PDV already has a caixa on that day, whereas
                    // range mode below just skips such days.
                    if (caixa.TipoData == 0) // data simples
                    {
                        var arrayDia = Convert.ToDateTime(caixa.DataInicial);

                        // Valida o caixa a ser incluido, checa se o caixa esta em data anterior com relação aos anteriores
                        if (ExisteCaixaData(Convert.ToDateTime(caixa.DataInicial), Convert.ToInt16(caixa.PDVPrincipalId)))
                            throw new Exception("Já existe um caixa aberto para o dia informado.");

                        // The closing falls on the same day when TipoDataFechamento is 0 and on
                        // the next day otherwise. With opening 22:00 and closing 06:00, the caixa
                        // runs from D 22:00 to D+1 06:00. The balance comes from
                        // GetSaldoProximoCaixa for the previous day, and the readings from
                        // GerarCaixaVendaLeituraCombustivel with true.
                        var novocaixa = new CaixaVenda()
                        {
                            DataAbertura = arrayDia + horaAbertura,
                            DataFechamento = (caixa.TipoDataFechamento == 0) ? arrayDia + horaFechamento : arrayDia.AddDays(1) + horaFechamento,
                            EmpresaId = Guid.Parse(caixa.EmpresaId),
                            OperadorId = Guid.Parse(caixa.OperadorId),
                            PDVId = Convert.ToInt16(caixa.PDVPrincipalId),
                            SaldoAbertura = 0,
                            SaldoCaixa = GetSaldoProximoCaixa(Convert.ToInt16(caixa.PDVPrincipalId), arrayDia.AddDays(-1)),
                            TipoAlteracaoCaixa = "M", // caixa inserido manualmente
                            TipoCaixa = caixa.TipoCaixa,
                            TotalEntradas = 0,
                            TotalSaidas = 0,
                            Turno = GetTurnoAtual(Convert.ToInt16(caixa.PDVPrincipalId)),
                            LeiturasCombustiveis = GerarCaixaVendaLeituraCombustivel(caixa,true)
                        };

                        AddOrUpdate(novocaixa);
                        lista.Add(novocaixa.Id);
                    }
                    else // data com intervalo
                    {
                        // The range ends are moved to the start and end of their days through the
                        // DateTimeExtensions helpers before the day count is taken.
                        var dataInicial = DateTimeExtensions.SwitchToFirstTimeOfDay(Convert.ToDateTime(caixa.DataInicial));
                        var dataFinal = DateTimeExtensions.SwitchToLastTimeOfDay(Convert.ToDateTime(caixa.DataFinal));
                        // TotalDays is fractional, and the loop runs for every whole i up to it.
                        // If dataInicial is midnight of day D and dataFinal falls late on day D+2,
                        // dias is just under 3 and i takes 0, 1 and 2.
                        double dias = (dataFinal - dataInicial).TotalDays;

                        for (int i = 0; i <= dias; i++)
                        {
                            // Days that already have a caixa for this PDV are skipped without
                            // error.
                            if (!ExisteCaixaData(dataInicial.AddDays(i), Convert.ToInt16(caixa.PDVPrincipalId)))
                            {
                                // Only the first day of the range takes a balance from the
                                // previous day; the rest start at 0. Range caixas are always type
                                // "V" and get readings from GerarCaixaVendaLeituraCombustivel with
                                // false. The single-day branch instead uses the requested type and
                                // true.
                                var novocaixa = new CaixaVenda()
                                {
                                    DataAbertura = dataInicial.AddDays(i) + horaAbertura,
                                    DataFechamento = (caixa.TipoDataFechamento == 0) ? dataInicial.AddDays(i) + horaFechamento : dataInicial.AddDays(i + 1) + horaFechamento,
                                    EmpresaId = Guid.Parse(caixa.EmpresaId),
                                    OperadorId = Guid.Parse(caixa.OperadorId),
                                    PDVId = Convert.ToInt16(caixa.PDVPrincipalId),
                                    SaldoAbertura = 0,
                                    SaldoCaixa = (i == 0) ? GetSaldoProximoCaixa(Convert.ToInt16(caixa.PDVPrincipalId), dataInicial.AddDays(-1)) : 0.0M,
                                    TipoAlteracaoCaixa = "M", // caixa inserido manualmente
                                    TipoCaixa = "V",
                                    TotalEntradas = 0,
                                    TotalSaidas = 0,
                                    Turno = GetTurnoAtual(Convert.ToInt16(caixa.PDVPrincipalId)),
                                    LeiturasCombustiveis = GerarCaixaVendaLeituraCombustivel(caixa, false)
                                };

                                AddOrUpdate(novocaixa);
                                lista.Add(novocaixa.Id);
                            }
                        }
                    }

                    // Commits before the totals pass. If every day of the range was already taken,
                    // the list is empty and the method still commits and returns true.
                    transaction.Commit();

                    foreach (var item in lista)
                    {
                        // Unlike the split and undo paths, which pass "%", the operator id is
                        // passed to GetTotaisCaixa here.
                        GetTotaisCaixa(item, operadorId);
                    }

                    return true;
                }
                catch (DbEntityValidationException ev)
                {
                    transaction.Rollback();

                    var erros = ev.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", erros);
                    this.Logger.Error(fullErrorMessage);

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    transaction.Rollback();

                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    this.Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Retorna os dados de aferição realizadas por parte do operador
        /// </summary>
        /// <param name="caixaid"></param>
        /// <param name="operadorid"></param>
        /// <returns></returns>
        public IEnumerable<Abastecimento> GetAfericoesRealizadasPorOperador(String caixaid, String operadorid)
        {
            // Lists the calibration (AFR) dispensings recorded by one employee on one caixa, with
            // product, employee and monitor details joined in. Date and time come back as
            // formatted strings. The inner joins drop any dispensing without a matching product,
            // employee or monitor row.
            var sql = "SELECT ab.cmb06_id AS Id, " +
                             "ab.cmb06_abastecimentoid AS AbastecimentoId, " +
                             "UPPER(pr.prd01_descricao) AS BicoDescricao, " +
                             "ab.cmb06_bico AS BicoNumero, " +
                             "ab.cmb06_quantidade AS Quantidade, " +
                             "fu.ent01_id AS FuncionarioId, " +
                             "UPPER(fu.ent01_nome) AS FuncionarioNome, " +
                             "pr.prd01_id AS ProdutoId, " +
                             "CONCAT(pr.prd01_codigo, ' - ', UPPER(pr.prd01_descricao)) AS ProdutoDescricao, " +
                             "FORMAT(ab.cmb06_datahoramovimento, 'dd/MM/yyyy') AS Data, " +
                             "FORMAT(ab.cmb06_datahoramovimento, 'HH:mm') AS Hora, " +
                             "ab.cmb06_valortotal As ValorTotal, " +
                             "mn.cmb09_enderecoservico AS MonitorEndereco " +
                            "FROM dbo.cmb06_abastecimentos ab " +
                                 "INNER JOIN dbo.prd01_produtos pr ON pr.prd01_id = ab.prd01_id " +
                                 "INNER JOIN dbo.ent01_entidades fu ON fu.ent01_id = ab.ent07_funcionarioid " +
                                 "INNER JOIN dbo.cmb09_monitores mn ON mn.cmb09_id = ab.cmb09_id " +
                            "WHERE fu.ent01_id = @operadorid " +
                            "AND ab.fin05_id = @caixaid " +
                            "AND ab.cmb06_tipouso = 'AFR' " +
                            "ORDER BY FORMAT(ab.cmb06_datahoramovimento, 'dd/MM/yyyy'), " +
                                     "FORMAT(ab.cmb06_datahoramovimento, 'HH:mm') ";

            // The anonymous object's property names must match the @operadorid and @caixaid
            // placeholders in the SQL.
            return Query<Abastecimento>(sql, new { operadorid, caixaid });
        }

        /// <summary>
        /// Retorna o caixa aberto da empresa e operador no PDV
        /// </summary>
        /// <returns></returns>
        public CaixaPDV GetCaixaAberto(Guid empresaid, Guid operadorid, String tipoCaixa = "V")
        {
            // TipoCaixa V = vendas, T = tesouraria
            var sql = $"SELECT fc.fin05_datahoraabertura DataHoraAbertura, fc.fin05_id Id, ee.ent01_codigo OperadorCodigo, re.fin07_controleid OperadorContaCorrenteId, fc.ent01_operadorid OperadorId, ee.ent01_matricula OperadorMatricula, ee.ent01_nome OperadorNome, fc.cad05_id PDVId " +
                       $"FROM fin05_caixas fc " +
                       $"INNER JOIN ent01_entidades ee ON ee.ent01_id = fc.ent01_operadorid " +
                       $"INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'FUN' AND re.ent01_parentid = '{empresaid}' " +
                       $"INNER JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                       $"WHERE fc.ent01_empresaid = '{empresaid}' " +
                       $"AND fc.ent01_operadorid = '{operadorid}' " +
                       $"AND fc.fin05_datahorafechamento IS NULL AND fc.fin05_tipocaixa = @tipoCaixa ";
            // Finds an open caixa (no closing time) of the given type for this company and
            // operator. The inner joins also require the operator to be linked to the company as
            // an employee ('FUN') and to have an ent07 employee row, so an open caixa of an
            // operator without both links is not returned. OperadorContaCorrenteId comes from that
            // link's fin07_controleid.
            return QueryFirstOrDefault<CaixaPDV>(sql, new { tipoCaixa });
        }
    }
}
