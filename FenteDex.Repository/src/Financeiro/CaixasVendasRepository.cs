/*
 * Reads and writes cash-register records (fin05_caixas) and their lancamentos, fuel readings and
 * current-account movements, mostly through raw SQL helpers, with the ModelContext used for
 * transactions and new movements. On the sending side, DtkGetPendingPayloadIds picks caixas whose
 * stamp is null, DtkGetPendingPayload renders one as JSON, and DtkStampId marks it sent. On the
 * receiving side, DtkHandlePayload runs the base handler and then applies each lancamento's
 * transaction, pre-paid account entry and origin. DtkVerifyPayload, the override of the base
 * check, maps remote DtkIds to local ids and removes lancamentos the payload no longer carries.
 * AddOrUpdate and DeleteLancamentoCaixa keep fuel nozzles, generated lancamentos, stamps and
 * totals in step with each change.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFLibrary.Infrastructure;
using FenteDex.EFModel;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Cadastros;
using FenteDex.Repository.Sistema;
using FenteDex.Templates.Proxies.Fatura;


namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        public CaixasVendasRepository() : base() { }
        public CaixasVendasRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        /// <summary>
        /// Resolves a remote DtkId to the local caixa id. With an empresa id the key becomes
        /// "dtkid:empresaid", so the same remote id from two companies maps to different rows.
        /// Returns 0 when nothing matches.
        /// </summary>
        public int DtkGetIdByDtkId(string dtkid, Guid? empresaid = null)
        {

            var sql = "SELECT fc.fin05_id FROM dbo.fin05_caixas fc WHERE fc.fin05_dtkid = @DtkId";

            return QueryFirstOrDefault<int>(sql, new { DtkId = empresaid.HasValue ? $"{dtkid}:{empresaid}" : dtkid });
        }

        public string DtkGetPendingPayload(string id)
        {
            // The flag passed to the shared CaixaVenda query selects the payload form, and FOR
            // JSON with WITHOUT_ARRAY_WRAPPER makes SQL Server emit the single row as one JSON
            // object instead of an array.
            var sql = $"{CaixaVenda.GetSqlQuery(true)} WHERE fc.fin05_id = @Id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            var json = Query<string>(sql, new { Id = id });

            // SQL Server can split a long FOR JSON result across several rows, so the pieces are
            // concatenated back into one string.
            return json != null ? string.Join("", json) : null;
        }

        public IEnumerable<string> DtkGetPendingPayloadIds()
        {
            // Finds closed caixas that are still unstamped and whose linked dvs01_informacoes rows
            // are also unstamped.
            var sql = $"SELECT fc.fin05_id FROM dbo.fin05_caixas fc INNER JOIN dbo.dvs01_informacoes di ON di.fin05_id = fc.fin05_id WHERE fc.fin05_datahorafechamento IS NOT NULL AND fc.fin05_dtkstamp IS NULL AND di.dvs01_dtkstamp IS NULL GROUP BY fc.fin05_id;";

            var externos = Query<string>(sql);

            // While any such caixa exists, nothing is offered. Caixas are therefore only sent once
            // their related dvs01 records have been stamped.
            if (externos.Any()) return Enumerable.Empty<string>();

            // Otherwise every unstamped caixa, open or closed, is returned in ascending id order.
            sql = $"SELECT fc.fin05_id FROM dbo.fin05_caixas fc WHERE fc.fin05_dtkstamp IS NULL ORDER BY fc.fin05_id ASC";

            return Query<string>(sql);
        }

        public bool DtkStampId(string id)
        {
            // The stamp is the current Unix time in seconds. A null stamp is what marks a caixa as
            // pending, so setting it removes the caixa from DtkGetPendingPayloadIds. Returns true
            // only when a row was updated.
            var sql = $"UPDATE dbo.fin05_caixas SET " +
                      $"fin05_dtkstamp = '{DateTimeOffset.Now.ToUnixTimeSeconds()}' " +
                      $"WHERE fin05_id = @Id;";

            return ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { Id = id })) > 0;
        }

        public override CaixaVenda DtkHandlePayload(string payload)
        {
            // A fixed user id is set before the base handling, and every transaction handled below
            // is attributed to it.
            UserId = Guid.Parse("d8a0a4e7-af1d-4819-b83c-69934564ec7d");

            var caixa = base.DtkHandlePayload(payload);

            // For each received lancamento, three steps run in turn: its transaction is handled,
            // its pre-paid current-account entry is processed on a repository sharing this
            // ModelContext, and its origin is applied. A TRF creates the receiving TRE entry; a
            // PPR updates the payment status.
            if (caixa.Lancamentos != null)
            {
                using (var repo = new TransacoesRepository())
                {
                    foreach (var l in caixa.Lancamentos)
                    {
                        repo.HandleTransacao(l.TransacaoId, l.Id.ToString(), UserId.ToString());
                        using (var cc = new ContasCorrentesRepository(ModelContext))
                            cc.ProcessarLancamentoPrePago(l);
                        HandleOrigemLancamento(l);
                    }
                }
            }

            return caixa;
        }

        protected override bool DtkVerifyPayload(ref CaixaVenda payload)
        {
            // Maps the remote caixa to its local id. When no row matches, Id becomes 0 and every
            // lookup below runs against caixa 0.
            if (!string.IsNullOrEmpty(payload.DtkId)) payload.Id = DtkGetIdByDtkId(payload.DtkId);

            var sql = "SELECT fc.fin05_datahorafechamento FROM dbo.fin05_caixas fc WHERE " +
                     $"fc.fin05_id = {payload.Id}";

            // Returns false as soon as the local caixa already has a closing time, before any id
            // mapping or deletion takes place.
            if (QueryFirstOrDefault<DateTime?>(sql).HasValue) return false;

            if (payload.Lancamentos != null)
            {
                foreach (var l in payload.Lancamentos)
                {
                    sql = "SELECT fcl.fin25_id FROM dbo.[fin25_caixas-lancamentos] fcl WHERE " +
                         $"fcl.fin05_id = {payload.Id} " +
                          "AND fcl.fin25_dtkid = @DtkId ";

                    // Each incoming lancamento takes the id of the local row with the same DtkId
                    // in this caixa, or 0 when there is none.
                    l.Id = QueryFirstOrDefault<long>(sql, new { l.DtkId });

                    if (l.MovimentacoesCCs != null)
                    {
                        foreach (var mcc in l.MovimentacoesCCs)
                        {
                            // Each movement's CaixaId is set to the lancamento id resolved just
                            // above. Its own id, its document info and its negotiations are then
                            // resolved by DtkId in the same way.
                            mcc.CaixaId = l.Id;

                            sql = "SELECT fm.fin09_id FROM dbo.fin09_movimentacoescc fm WHERE fm.fin09_dtkid = @DtkId";

                            mcc.Id = QueryFirstOrDefault<long>(sql, new { mcc.DtkId });

                            // When no document info object comes with the movement, its foreign
                            // key is cleared rather than left pointing at a stale row.
                            if (mcc.DocumentoFinanceiroInfo != null)
                            {
                                sql = "SELECT fd.fin10_id FROM dbo.fin10_documentofinanceiroinfo fd WHERE fd.fin10_dtkid = @DtkId";

                                mcc.DocumentoFinanceiroInfo.Id = QueryFirstOrDefault<long>(sql, new { mcc.DocumentoFinanceiroInfo.DtkId });
                            }
                            else mcc.DocumentoFinanceiroInfoId = null;

                            if (mcc.Negociacao != null)
                            {
                                foreach (var n in mcc.Negociacao)
                                {
                                    sql = "SELECT fn.fin19_id FROM dbo.fin19_negociacoes fn WHERE fn.fin19_dtkid = @DtkId";

                                    n.NegociacaoId = QueryFirstOrDefault<long>(sql, new { n.DtkId });

                                    if (n.DocumentoFinanceiroInfo != null)
                                    {
                                        sql = "SELECT fd.fin10_id FROM dbo.fin10_documentofinanceiroinfo fd WHERE fd.fin10_dtkid = @DtkId";

                                        n.DocumentoFinanceiroInfo.Id = QueryFirstOrDefault<long>(sql, new { n.DocumentoFinanceiroInfo.DtkId });
                                    }
                                    else n.DocumentoFinanceiroInfoId = null;
                                }
                            }
                        }
                    };

                    // Negotiations attached directly to the lancamento are resolved the same way
                    // as those nested under its movements.
                    if (l.Negociacao != null)
                    {
                        foreach (var n in l.Negociacao)
                        {
                            sql = "SELECT fn.fin19_id FROM dbo.fin19_negociacoes fn WHERE fn.fin19_dtkid = @DtkId";

                            n.NegociacaoId = QueryFirstOrDefault<long>(sql, new { n.DtkId });

                            if (n.DocumentoFinanceiroInfo != null)
                            {
                                sql = "SELECT fd.fin10_id FROM dbo.fin10_documentofinanceiroinfo fd WHERE fd.fin10_dtkid = @DtkId";

                                n.DocumentoFinanceiroInfo.Id = QueryFirstOrDefault<long>(sql, new { n.DocumentoFinanceiroInfo.DtkId });
                            }
                            else n.DocumentoFinanceiroInfoId = null;
                        }
                    };
                }
            }

            // A null DtkId becomes an empty string so the NOT IN list holds no NULL. A NULL in
            // that list would make the condition match no rows, and nothing would be deleted.
            var lancamentosdtkids = payload.Lancamentos?.Count > 0 ?
                payload.Lancamentos.Select(l =>
                    l.DtkId ?? "").ToList() : null;
            sql = "SELECT fcl.fin25_id FROM dbo.[fin25_caixas-lancamentos] fcl WHERE " +
                 $"fcl.fin05_id = {payload.Id} ";

            // Dapper expands the list into NOT IN. With no incoming lancamentos the filter is
            // skipped, so every lancamento of the caixa is selected for deletion.
            if (lancamentosdtkids != null) sql += "AND fcl.fin25_dtkid NOT IN @DtkIds";

            // Each stale lancamento goes through DeleteLancamentoCaixa, so its transaction,
            // movements, negotiations and origin effects are reversed as well, each within its own
            // database transaction.
            foreach (var lid in Query<long>(sql, new { DtkIds = lancamentosdtkids }))
                DeleteLancamentoCaixa(lid, string.Empty);

            return true;
        }

        public override object AddOrUpdate(CaixaVenda entity)
        {
            // The base save runs first. The follow-up SQL then works from entity.Id and from the
            // fuel readings already stored for it.
            var result = base.AddOrUpdate(entity);

            // Only sales caixas (TipoCaixa "V") that are closed, carry fuel readings and are not
            // in edit mode update the nozzles and regenerate lancamentos.
            if(entity.TipoCaixa == "V")
            {
                if (entity.DataFechamento.HasValue && entity.LeiturasCombustiveis != null && !entity.EmEdicao)
                {
                    // Copies each stored reading of this caixa onto its nozzle (cmb02_bicos). The
                    // closing value is also written as the last encerrante, so the next caixa can
                    // start from it.
                    ExecuteSqlCommand("UPDATE dbo.cmb02_bicos SET cmb02_quantidadeafericao = l.Afericao, cmb02_ultimoencerrante = l.Fechamento, cmb02_valorabertura = l.Abertura, cmb02_valorfechamento = l.Fechamento " +
                    "FROM (SELECT " +
                                "fcl.cmb02_id BicoId," +
                                "fcl.fin23_abertura Abertura," +
                                "fcl.fin23_afericao Afericao," +
                                "fcl.fin23_fechamento Fechamento " +
                          $"FROM  dbo.[fin23_caixas-leiturasdecombustiveis] fcl WHERE fcl.fin05_id = {entity.Id}) l " +
                    "WHERE cmb02_id = l.BicoId;");

                    // sp_caixa_geralancamentos receives the caixa id, "%" as the operator id (the
                    // same wildcard used for product and operator filters elsewhere in this class)
                    // and Force set to true.
                    var @params = new DynamicParameters();
                    @params.Add("@CaixaId", entity.Id);
                    @params.Add("@OperadorId", "%");
                    @params.Add("@Force", true);

                    ExecuteSqlCommand(@"sp_caixa_geralancamentos", CommandType.StoredProcedure, @params);
                }
            }

            // In DTK_Modo "S", clearing the stamp puts the caixa back on the pending list returned
            // by DtkGetPendingPayloadIds, so every save is sent again.
            if(SystemInfo.DTK_Modo == "S") ExecuteSqlCommand($"UPDATE dbo.fin05_caixas SET fin05_dtkstamp = NULL WHERE fin05_id = {entity.Id}");

            return result;
        }

        public override object Search(Guid? empresaid, params object[] keyvalues) => SearchTyped(empresaid, keyvalues);

        /// <summary>
        /// keyvalues[0] is the caixa id and keyvalues[1] an optional product filter; a missing or
        /// null filter becomes "%". A non-numeric id parses to 0. Example: (15, null) gives caixaid
        /// 15 and produtoid "%". Empty keyvalues returns null.
        /// </summary>
        public override CaixaVenda SearchTyped(Guid? empresaid, params object[] keyvalues)
        {
            if (keyvalues.Length == 0) return null;

            var produtoid = "%";

            Int64.TryParse(keyvalues[0].ToString(), out long caixaid);

            if (keyvalues.Length > 1) produtoid = keyvalues[1]?.ToString() ?? "%";

            // Product data is embedded as a nested FOR JSON subquery column named ProdutosData, so
            // the whole caixa arrives as one JSON document for JsonQuery to deserialize.
            var produtosdata = $", ({ProdutoData.GetSqlQueryCaixa(caixaid, produtoid)} FOR JSON PATH) ProdutosData";

            var sql = CaixaVenda.GetSqlQuery(false, produtosdata) + " WHERE " +
                     $"fc.fin05_id = {caixaid} " +
                      "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<CaixaVenda>(sql);
        }

        List<RelatorioCaixaEmailDetalhes> DadosRelatorioCaixa(string caixaId)
        {
            // Returns an empty list when the caixa does not exist or is not yet closed.
            var sql = "SELECT fc.fin05_id Id , fc.fin05_datahoraabertura DataHoraAbertura , fc.fin05_datahorafechamento DataHoraFechamento , fc.fin05_totalentradas ValorAbertura , fc.fin05_totalsaidas ValorFechamento FROM dbo.fin05_caixas fc WHERE fc.fin05_id = @CaixaId AND fc.fin05_datahorafechamento IS NOT NULL;";

            return Query<RelatorioCaixaEmailDetalhes>(sql, new { CaixaId = caixaId }).ToList();
        }

        bool ExisteCaixaData(DateTime data, int pdvid)
        {
            // True when any caixa of the PDV was opened on that calendar date; the time of day is
            // ignored by the CAST to DATE.
            string sql = "SELECT * FROM dbo.fin05_caixas cv WHERE " +
                        $"CAST(cv.fin05_datahoraabertura AS DATE) = '{data:yyyy-MM-dd}' AND " +
                        $"cv.cad05_id = {pdvid} ";

            return Query(sql).FirstOrDefault() != null;
        }

        List<CaixaVendaLeituradeCombustivel> GerarCaixaVendaLeituraCombustivel(CaixaVendaAssistente caixa, bool insercaoManual = false)
        {
            // BaseLeituraCombustivel 0 takes the PDV's most recent caixa, 1 takes the caixa the
            // user selected, and any other value returns null.
            if (caixa.BaseLeituraCombustivel == 0 || caixa.BaseLeituraCombustivel == 1)
            {
                if (caixa.BaseLeituraCombustivel == 0) //Atual Caixa anterior finalizado
                {
                    var sql = $"SELECT TOP 1 cv.fin05_id AS Id FROM dbo.fin05_caixas cv WHERE " +
                             $"cv.cad05_id = {caixa.PDVPrincipalId} " +
                              $"ORDER BY cv.fin05_id DESC ";

                    // The most recent caixa is the one with the highest id. If the PDV has none,
                    // the id is 0 and the readings query returns an empty list.
                    var lastcaixaid = Query<long>(sql).FirstOrDefault();

                    return GetValoresLeiturasCombustiveis(lastcaixaid.ToString(), insercaoManual);
                }
                else // Caixa Selecionado
                {
                    return GetValoresLeiturasCombustiveis(caixa.CaixaBaseLeituraId.ToString(), insercaoManual);
                }
            }

            return null;
        }

        /// <summary>
        /// caixas is a comma-separated id list placed into the IN clause. Normally Abertura is the
        /// lowest opening and the volume is summed. In manual insertion Abertura is the highest
        /// closing and the volume is 0. Example: one nozzle with two caixas reading 100→150 and
        /// 150→200 gives Abertura 100, Fechamento 200 normally, but 200 and 200 in manual mode.
        /// With unificarPorBico, rows group by nozzle only, descriptive columns take MAX and VPL
        /// and custo medio take AVG.
        /// </summary>
        List<CaixaVendaLeituradeCombustivel> GetValoresLeiturasCombustiveis(
            string caixas, 
            bool insercaoManual = false, 
            bool unificarPorBico = false)
        {
            // Determina as agregações dinâmicas
            var aberturaAgg = insercaoManual ? "MAX(lc.fin23_fechamento)" : "MIN(lc.fin23_abertura)";
            var volumeAgg = insercaoManual ? "0" : "SUM(lc.fin23_volumevendido)";

            // Colunas do GROUP BY
            var groupByColumns = unificarPorBico 
                ? "lc.cmb02_id" 
                : "lc.cmb02_id, lc.fin23_biconumero, lc.fin23_bomba, lc.fin23_codigomonitor, lc.prd01_id, lc.fin23_tanque, lc.est09_id, lc.fin23_vpl, lc.fin23_customedio";

            // Campos do SELECT que devem estar agregados ou no GROUP BY
            var nonGroupByColumns = unificarPorBico
                ? "lc.cmb02_id AS BicoId, SUM(lc.fin23_afericao) AS Afericao, SUM(lc.fin23_ajuste) AS Ajuste, MAX(lc.fin23_biconumero) AS BicoNumero, MAX(lc.fin23_bomba) AS Bomba, MAX(lc.fin23_codigomonitor) AS CodigoMonitor, MAX(lc.prd01_id) AS ProdutoId, MAX(lc.fin23_tanque) AS Tanque, MAX(lc.est09_id) AS VolumeId, AVG(lc.fin23_vpl) AS VPL, AVG(lc.fin23_customedio) AS CustoMedio"
                : "lc.cmb02_id AS BicoId, SUM(lc.fin23_afericao) AS Afericao, SUM(lc.fin23_ajuste) AS Ajuste, lc.fin23_biconumero AS BicoNumero, lc.fin23_bomba AS Bomba, lc.fin23_codigomonitor AS CodigoMonitor, lc.prd01_id AS ProdutoId, lc.fin23_tanque AS Tanque, lc.est09_id AS VolumeId, lc.fin23_vpl AS VPL, lc.fin23_customedio AS CustoMedio";

            var sql = $@"
                            SELECT 
                                {nonGroupByColumns}, {aberturaAgg} AS Abertura, MAX(lc.fin23_fechamento) AS Fechamento, {volumeAgg} AS VolumeVendido
                            FROM 
                                dbo.[fin23_caixas-leiturasdecombustiveis] lc
                            WHERE 
                                lc.fin05_id IN ({caixas})
                            GROUP BY 
                                {groupByColumns}";

            return Query<CaixaVendaLeituradeCombustivel>(sql).ToList();
        }

        /// <summary>
        /// Inserts every reading under novoId, tagged with origem, on the caller's connection and
        /// transaction; committing is left to the caller. An empty list inserts nothing.
        /// </summary>
        private void InserirLeiturasUnificadas(List<CaixaVendaLeituradeCombustivel> leituras, long novoId, string origem, IDbConnection conn, IDbTransaction trans)
        {
            foreach (var item in leituras)
            {
                string sqlInsertLeitura = @"INSERT INTO [dbo].[fin23_caixas-leiturasdecombustiveis] 
                                (fin05_id, cmb02_id, fin23_abertura, fin23_fechamento, fin23_afericao, fin23_ajuste, 
                                 fin23_biconumero, fin23_bomba, fin23_codigomonitor, prd01_id, fin23_tanque, 
                                 est09_id, fin23_volumevendido, fin23_vpl, fin23_customedio, fin23_origemregistro)
                           VALUES 
                                (@CaixaId, @BicoId, @Abertura, @Fechamento, @Afericao, @Ajuste, 
                                 @BicoNumero, @Bomba, @CodigoMonitor, @ProdutoId, @Tanque, 
                                 @VolumeId, @VolumeVendido, @VPL, @CustoMedio, @OrigemRegistro)";

                conn.Execute(sqlInsertLeitura, new 
                { 
                    CaixaId = novoId,
                    BicoId = item.BicoId,
                    Abertura = item.Abertura,
                    Fechamento = item.Fechamento,
                    Afericao = item.Afericao,
                    Ajuste = item.Ajuste,
                    BicoNumero = item.BicoNumero,
                    Bomba = item.Bomba,
                    CodigoMonitor = item.CodigoMonitor,
                    ProdutoId = item.ProdutoId,
                    Tanque = item.Tanque,
                    VolumeId = item.VolumeId,
                    VolumeVendido = item.VolumeVendido,
                    VPL = item.VPL,
                    CustoMedio = item.CustoMedio,
                    OrigemRegistro = origem
                }, transaction: trans);
            }
        }

        /// <summary>
        /// TRF: a normal call creates a TRE lancamento for the selected operator with OrigemId set
        /// to the original lancamento's id, and a reversal deletes the TRE rows carrying that
        /// origin id. PPR: delegates to HandleOrigemPDP. Any other type has no side effect.
        /// </summary>
        void HandleOrigemLancamento(CaixaVendaLancamento lancamento, bool estorno = false)
        {
            switch (lancamento.TipoId)
            {
                case "TRF":

                    if(!estorno)
                        AddOrUpdate(new CaixaVendaLancamento()
                        {
                    CaixaId = lancamento.CaixaId,
                            Data = DateTime.Now,
                            Descricao = "Transferência Dinheiro - Recebida",
                            Observacao = lancamento.Observacao,
                            Historico = $"RECEBIDA DO OPERADOR: {lancamento.OperadorNome}",
                            OperadorId = lancamento.OperadorIdSelecao,
                            OrigemId = $"{lancamento.Id}",
                            TipoId = "TRE",
                            TransacaoId = lancamento.TransacaoId,
                            Valor = lancamento.Valor
                        });
                    else
                    {
                        var sql = "DELETE FROM [fin25_caixas-lancamentos] WHERE " +
                                 $"fin25_origemid = '{lancamento.Id}' " +
                                  "AND tip10_id = 'TRE'";

                        ExecuteSqlCommand(sql);
                    }

                    break;

                case "PPR":

                    HandleOrigemPDP(lancamento.OrigemId, estorno);

                    break;
            }
        }

        /// <summary>
        /// The origin is expected as "SAI…|saidaId-pagamentoId". For example, "SAI|42-3" sets
        /// payment 3 of saida 42 to PPG, or to PDP on reversal. Origins not starting with SAI
        /// change nothing.
        /// </summary>
        void HandleOrigemPDP(string origem, bool estorno = false)
        {
            var tipoidpagamento = estorno ? "PDP" : "PPG";

            var partids = origem.Split("|");

            if (!partids.Any()) return;

            if (partids[0].StartsWith("SAI"))
            {
                var saidaids = partids[1].Split("-");

                if (!saidaids.Any()) return;

                var sql = $"UPDATE dvs03_pagamentos SET " +
                         $"aux10_id = '{tipoidpagamento}' " +
                         $"WHERE dvs01_id = @SaidaId " +
                         $"AND dvs03_id = @PagamentoId";

                ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { SaidaId = saidaids[0], PagamentoId = saidaids[1] }));
            }
        }

        /// <summary>
        /// Runs only when the company parameters enable transfers and name a destination account.
        /// The amount is the SGD total plus the DFE total for DH. A control account and a closing
        /// time are also required, and the method stops when both totals are zero or below.
        /// Example: SGD 50 and DFE/DH 20 move 70.
        /// </summary>
        void VerificaTransferenciaValores(string empresaId, string caixaId, bool conciliar)
        {
            var sql = "SELECT " +
                     $"sp.sis08_transferirvaloresdhconta Transferir , " +
                     $"sp.sis08_tipodatatransferenciadhconta TipoData , " +
                     $"sp.fin07_id ContaDestinoId " +
                     $"FROM sis08_parametrosempresas sp WHERE sp.ent01_empresaid = @EmpresaId;";

            var (transferir, tipodata, contadestinoid) = QueryFirstOrDefault<(bool, string, int?)>(sql, new { EmpresaId = empresaId });

            if (!transferir || !contadestinoid.HasValue) return;

            sql = "SELECT SUM(t.fin06_valor) FROM dbo.[fin06_caixas-totais] t WHERE t.fin05_id = @CaixaId AND t.tip10_id = 'SGD'";

            var diferencacaixalimpo = QueryFirstOrDefault<decimal>(sql, new { CaixaId = caixaId });

            sql = "SELECT SUM(t.fin06_valor) FROM dbo.[fin06_caixas-totais] t WHERE t.fin05_id = @CaixaId AND t.tip10_id = 'DFE' AND t.fin06_id = 'DH'";

            var valordiferencacaixalimpo = QueryFirstOrDefault<decimal>(sql, new { CaixaId = caixaId });

            sql = "SELECT re.fin07_controleid FROM rel01_ent01xtip01 re WHERE re.ent01_id = @EmpresaId AND re.tip01_id = 'EMP';";

            var contacontroleid = QueryFirstOrDefault<int?>(sql, new { EmpresaId = empresaId });

            sql = "SELECT fc.fin05_datahorafechamento FROM dbo.fin05_caixas fc WHERE fc.fin05_id = @CaixaId;";

            var dataenvioconciliacao = QueryFirstOrDefault<DateTime?>(sql, new { CaixaId = caixaId });

            if ((diferencacaixalimpo <= 0 && valordiferencacaixalimpo <= 0) || !contacontroleid.HasValue || !dataenvioconciliacao.HasValue) return;

            var origemdocumento = conciliar 
                ? "TRANSFERÊNCIA DE VALORES PARA CONTA CORRENTE (CONCILIAÇÃO DE CAIXA)" 
                : "ESTORNO DE TRANSFERÊNCIA DE VALORES PARA CONTA CORRENTE (DESCONCILIAÇÃO DE CAIXA)";

            // Desconciliation does not delete anything. It marks the CXA-LNC movements with origin
            // "caixaId-controlId" as ETO and records the current user as the one who reversed
            // them.
            if (!conciliar)
            {
                sql = "UPDATE dbo.fin09_movimentacoescc SET fin09_situacao = 'ETO'" +
                     $", seg02_usuarioestornoid = '{UserId}' " +
                     "WHERE " +
                     "fin09_origemid = @OrigemId " +
                     "AND sis06_id = 'CXA-LNC'";

                ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { OrigemId = $"{caixaId}-{contacontroleid}" }));
            }
            else
            {
                // Conciliation posts a pair of movements sharing the same origin, which lets
                // desconciliation find both: a SAQ withdrawal (Tipo S) from the control account
                // and a DEP deposit (Tipo E) into the destination. For TipoData "C", both dates
                // are the next business day from now; otherwise the date is the day after closing,
                // moved to the next business day using the holiday list.
                var valortotal = diferencacaixalimpo + valordiferencacaixalimpo;

                string[] feriados;

                using (var feriadosrepo = new FeriadosRepository())
                    feriados = feriadosrepo.GetFeriadosList("");

                ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC()
                {
                    ContaCorrenteId = contacontroleid.Value,
                    Data = tipodata == "C" 
                            ? DateTime.Now.ToNextBusinessDay(feriados) 
                            : dataenvioconciliacao.Value.AddDays(1).ToNextBusinessDay(feriados),
                    DataCompensacao = DateTime.Now.ToNextBusinessDay(feriados),
                    DocumentoFinanceiroId = "SAQ",
                    EmpresaId = Guid.Parse(empresaId),
                    Historico = origemdocumento,
                    Origem = "CXA-LNC",
                    OrigemId = $"{caixaId}-{contacontroleid}",
                    Situacao = "CMP",
                    Tipo = "S",
                    Valor = valortotal
                });

                ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC()
                {
                    ContaCorrenteId = contadestinoid.Value,
                    Data = tipodata == "C" 
                            ? DateTime.Now.ToNextBusinessDay(feriados) 
                            : dataenvioconciliacao.Value.AddDays(1).ToNextBusinessDay(feriados),
                    DataCompensacao = DateTime.Now.ToNextBusinessDay(feriados),
                    DocumentoFinanceiroId = "DEP",
                    EmpresaId = Guid.Parse(empresaId),
                    Historico = origemdocumento,
                    Origem = "CXA-LNC",
                    OrigemId = $"{caixaId}-{contacontroleid}",
                    Situacao = "CMP",
                    Tipo = "E",
                    Valor = valortotal
                });
            }

            // Saves the new movements added to the ModelContext. The estorno path has already
            // written its change directly in SQL.
            ModelContext.SaveChanges();
        }

        /// <summary>
        /// Everything runs in one transaction and returns false when the lancamento does not exist.
        /// Deletion is refused with an exception when a completed CCR credit already originates
        /// from the lancamento's movement.
        /// </summary>
        public bool DeleteLancamentoCaixa(long lancamentoid, string justificativa)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            using (var transrepo = new TransacoesRepository(ModelContext))
            {
                var lancamento = GetLancamento(lancamentoid);

                if (lancamento == null) return false;

                var sqlVerificacaoExistencia = $"SELECT fm.fin09_id FROM dbo.fin09_movimentacoescc fm WHERE fin25_id = {lancamentoid} ";

                var movimentacaoCcIdLancamentoCaixa = QueryFirstOrDefault<long>(sqlVerificacaoExistencia);

                var sqlVerificacaoCreditosLancamentos = $"SELECT fm.fin09_id FROM dbo.fin09_movimentacoescc fm WHERE " +
                                                      $"fm.fin09_origemid = '{movimentacaoCcIdLancamentoCaixa}' AND fm.aux10_id = 'CCR' AND fm.fin09_situacao = 'CMP' ";

                var movimentacaoForaDoContasCorrentes = QueryFirstOrDefault<long?>(sqlVerificacaoCreditosLancamentos);

                if (movimentacaoForaDoContasCorrentes.HasValue) throw new Exception("Não é possível estornar, pois já foram realizadas movimentações de créditos para este recebimento!");

                // The order below matters. First the transaction is reversed and the movements are
                // deleted. Negotiation ids are read before their link rows go, then the
                // negotiations are removed and the origin effect is reversed.
                if (!string.IsNullOrEmpty(lancamento.TransacaoId))
                    transrepo.HandleTransacao(lancamento.TransacaoId, lancamento.Id.ToString(), (UserId).ToString(), true);

                ExecuteSqlCommand($"DELETE FROM fin09_movimentacoescc WHERE fin25_id = {lancamentoid} ");

                // Read before the link rows are deleted on the next step; after that the
                // negotiation ids could no longer be found.
                var negociacaoids = Query<long>($"SELECT rf.fin19_id FROM rel29_fin25xfin19 rf WHERE rf.fin25_id = {lancamentoid}");

                ExecuteSqlCommand($"DELETE FROM rel29_fin25xfin19 WHERE fin25_id = {lancamentoid}");

                if (negociacaoids.Any()) ExecuteSqlCommand($"DELETE FROM fin19_negociacoes WHERE fin19_id IN ({string.Join(",", negociacaoids)})");

                HandleOrigemLancamento(lancamento, true);

                // Commits only when the lancamento row was actually deleted. Otherwise the
                // transaction is disposed without a commit and the earlier steps roll back.
                if (ExecuteSqlCommand($"DELETE FROM [fin25_caixas-lancamentos] WHERE " +
                                                $"fin25_id = {lancamentoid}") > 0)
                {
                    transaction.Commit();

                    // Caixa totals are recomputed after the commit, passing the "%" wildcard and
                    // true as the last argument.
                    GetTotaisCaixa(lancamento.CaixaId, "%", true);

                    return true;
                }

                return false;
            }
        }
    }
}
