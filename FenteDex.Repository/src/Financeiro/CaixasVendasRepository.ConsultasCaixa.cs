/*
 * Reads the state of cash registers ("caixas") and the records tied to them from the database
 * through Dapper, using the Query and QueryFirstOrDefault helpers the class gets from
 * RepositoryBase. Each method builds its own SQL text, binds some values as Dapper parameters and
 * writes others straight into the text. It then maps the rows to models, dynamic rows or combo
 * lists. GetCaixaAberto and GetLancamento have SQL Server build the result as JSON and deserialize
 * it into nested models. The methods share no state and need no call order; most of them take a
 * caixa id or a company id as the key.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Financeiro.Proxy.POS;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        #region CAIXA_VENDA

        /// <summary>
        /// Returns the open caixa for a PDV at the client's time of day. The PDV must first have a
        /// parameter row whose time window holds horarioclient. The caixa is then looked up on the
        /// PDV the parameters point to, with its fuel nozzles ("Bicos") nested as JSON.
        /// </summary>
        public CaixaPDV GetCaixaAberto(Guid empresaid, int pdvid, string horarioclient)
        {
            // A PDV id of zero means there is no PDV, so no query is run.
            if (pdvid == 0) return null;

            string query = "SELECT cp.cad06_desativado Desativado, cp.cad05_principalid PDVPrincipalId, cp.cad06_principal Principal FROM cad06_pdvparametros cp " +
                           $"WHERE cp.cad05_id = {pdvid} " +
                           "AND @horarioclient >= cp.cad06_horarioinicio AND @horarioclient <= cp.cad06_horariofim;";

                // No parameter row for the time window is an error, not an empty result.
                FenteDex.BaseModels.Cadastros.PDVParametro pdv = QueryFirstOrDefault<FenteDex.BaseModels.Cadastros.PDVParametro>(query, new { horarioclient })
                        ?? throw new Exception($"Ponto de venda sem parâmetros para o horário do client: {horarioclient}");

                if (pdv.Desativado) throw new Exception($"Ponto de venda desativado para o horário do client: {horarioclient}");

                // A non-principal PDV with a PDVPrincipalId shares the caixa of that principal
                // PDV. For example, PDV 7 with Principal false and PDVPrincipalId 3 looks up the
                // open caixa of PDV 3. A principal PDV, or one with no principal id, uses its own
                // id.
                int? pdvIdToUse = pdv.Principal ? pdvid :
                                       (!pdv.PDVPrincipalId.HasValue ? pdvid : pdv.PDVPrincipalId);

                // The correlated subquery nests the caixa's fuel readings as a JSON array in
                // Bicos, ordered by nozzle number. InsercaoAbastecimento is 1 when the nozzle is
                // local or its pump has no active monitor. Monitor fields are null for local
                // nozzles. Totals and last values start at 0.
                query = "SELECT (SELECT fcl.cmb02_id BicoId," +
                                       "fcl.fin23_biconumero BicoNumero," +
                                       "fcl.fin23_bomba Bomba," +
                                       "fcl.fin23_codigomonitor CodigoMonitor," +
                                       "pp.prd01_descricao Descricao," +
                                       "cb.cmb02_escalaquantidade AS EscalaQuantidade," +
                                       "cb.cmb02_escalavalorunitario AS EscalaValorUnitario," +
                                       "IIF(cb.cmb02_local = 1, 1, IIF(cm.cmb09_id IS NULL, 1, 0))  InsercaoAbastecimento," +
                                       "IIF(cb.cmb02_local = 1, NULL, cm.cmb09_enderecoservico) MonitorEndereco," +
                                       "IIF(cb.cmb02_local = 1, NULL, cm.cmb09_id) MonitorId," +
                                       "fcl.fin23_origemregistro OrigemRegistro," +
                                       "pp.prd01_codigo ProdutoCodigo," +
                                       "pp.prd01_descricao ProdutoDescricao," +
                                       "fcl.prd01_id ProdutoId," +
                                       "pp.cad01_id ProdutoUnidadeId," +
                                       "0 Status," +
                                       "ev.est09_tanquenumero Tanque," +
                                       "cb.est09_id TanqueId," +
                                       "0 TotalQuantidade," +
                                       "0 TotalValor," +
                                       "0 UltimaQuantidade," +
                                       "0 UltimoValor," +
                                       "fcl.est09_id VolumeId," +
                                       "fcl.fin23_vpl VPL " +
                                "FROM [fin23_caixas-leiturasdecombustiveis] fcl " +
                                "INNER JOIN prd01_produtos pp ON pp.prd01_id = fcl.prd01_id " +
                                "INNER JOIN cmb02_bicos cb ON cb.cmb02_id = fcl.cmb02_id " +
                                "INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id " +
                                "INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id " +
                                "LEFT JOIN cmb09_monitores cm ON cm.cmb09_id = cbb.cmb09_id AND cm.cmb09_desativado = 0 " +
                                $"WHERE fcl.fin05_id = fc.fin05_id ORDER BY fcl.fin23_biconumero FOR JSON PATH) Bicos , fc.fin05_id Id, " +
                         "fc.fin05_datahoraabertura DataHoraAbertura, " +
                         "ee.ent01_codigo OperadorCodigo, " +
                         "re.fin07_controleid OperadorContaCorrenteId, " +
                         "fc.ent01_operadorid OperadorId, " +
                         "ee.ent01_matricula OperadorMatricula, " +
                         "ee.ent01_nome OperadorNome, " +
                         "fc.cad05_id PDVId " +
                         "FROM fin05_caixas fc " +
                         "INNER JOIN ent01_entidades ee ON ee.ent01_id = fc.ent01_operadorid " +
                         $"INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'FUN' AND re.ent01_parentid = '{empresaid}' " +
                         "INNER JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                         $"WHERE fc.ent01_empresaid = '{empresaid}' " +
                         $"AND fc.cad05_id = {pdvIdToUse} " +
                         "AND fc.fin05_datahorafechamento IS NULL " +
                         "FOR JSON PATH;";

                // SQL Server splits FOR JSON output over several rows of text, so the rows must be
                // joined back in order before parsing.
                IEnumerable<string> pedidosJsonBluck = Query<string>(query);

                if (pedidosJsonBluck is not null)
                {
                    // The outer FOR JSON PATH yields an array, so the result is parsed as
                    // CaixaPDV[] even though one caixa is expected.
                    CaixaPDV[] pedidos = string.Join("", pedidosJsonBluck).Deserializejson<CaixaPDV[]>();
                    if (pedidos is not null)
                    {
                        // More than one open caixa for the same PDV breaks the one-open-caixa rule
                        // and raises an error instead of picking one.
                        if (pedidos.Count() > 1) throw new Exception("Existem mais de uma caixa aberto para o mesmo PDV. Entre em contato com o suporte técnico para correção.");
                        return pedidos.FirstOrDefault();
                    }
                }

                return null;
        }

        /// <summary>
        /// Returns the id of the company's open caixa of the given type. A caixa counts as open
        /// while it has no closing time. Returns null when there is none, and the first row if
        /// several match.
        /// </summary>
        public long? GetCaixaAbertoId(Guid empresaid, string tipoCaixa = "V")
        {
            string query = "SELECT fc.fin05_id CaixaId FROM fin05_caixas fc " +
                           $"WHERE fc.ent01_empresaid = '{empresaid}' " +
                           "AND fc.fin05_tipocaixa = @tipoCaixa " +
                           "AND fc.fin05_datahorafechamento IS NULL ";

            return QueryFirstOrDefault<long?>(query, new { tipoCaixa });
        }

        /// <summary>
        /// Same open-caixa lookup as GetCaixaAbertoId, but it binds the company id as a parameter
        /// and also returns the opening time and the operator.
        /// </summary>
        public CaixaInfo GetCaixaAbertoInfo(string empresaid, string tipo)
        {
            string query = "SELECT fc.fin05_id Id, fc.fin05_datahoraabertura DataAbertura, fc.ent01_operadorid OperadorId " +
                           "FROM dbo.fin05_caixas fc " +
                           "WHERE fc.ent01_empresaid = @empresaid " +
                           "AND fc.fin05_tipocaixa = @tipo " +
                            "AND fc.fin05_datahorafechamento IS NULL";

            return QueryFirstOrDefault<CaixaInfo>(query, new { empresaid, tipo });
        }

        /// <summary>
        /// Finds the type "V" caixa for a POS terminal. The terminal's cad05_pdvs row is matched to
        /// caixas by company, not by PDV, so caixas of any PDV of that company qualify. The two
        /// multicaixa fields and IsCaixeiro are returned as constants.
        /// </summary>
        public CaixaInfoPOS GetCaixaAbertoInfoPOS(string idterminal, long idcaixa = 0)
        {
            string query = "SELECT fc.fin05_id Codigo, fc.fin05_datahoraabertura Data_Abertura, fc.fin05_datahoraabertura Hora_Abertura, " +
                           "'' Multicaixa_Bicos, '' Multicaixa_Grupos, 0 IsCaixeiro ," +
                           "fc.fin05_turno Turno " +
                           "FROM dbo.fin05_caixas fc " +
                           "INNER JOIN dbo.cad05_pdvs cp ON cp.ent01_empresaid = fc.ent01_empresaid " +
                           "WHERE cp.sis03_id = @idterminal " +
                           "AND fc.fin05_tipocaixa = 'V' ";
            // A positive idcaixa fetches that caixa whether open or closed. Zero or less falls
            // back to the open caixa.
            if (idcaixa > 0)
                query += $"AND fc.fin05_id = {idcaixa} ";
            else
                query += "AND fc.fin05_datahorafechamento IS NULL ";

            return QueryFirstOrDefault<CaixaInfoPOS>(query, new { idterminal });
        }

        /// <summary>
        /// Returns the caixa that came just before the given one on the same PDV. Candidates are
        /// caixas closed before the current one opened, sorted by closing time descending, so the
        /// first row is the latest. For example, if caixas closed at 06:00 and 14:00 and the
        /// current one opened at 14:05, the 14:00 caixa is returned. The WHERE on fcAt makes the
        /// LEFT JOIN act as an inner join.
        /// </summary>
        public CaixaInfo GetCaixaAnteriorInfo(long caixaid)
        {
            string query = "SELECT fcAnt.fin05_id Id, fcAnt.fin05_datahoraabertura DataAbertura , fcAnt.fin05_datahorafechamento DataFechamento " +
                           "FROM fin05_caixas fcAnt " +
                           "LEFT JOIN fin05_caixas fcAt ON fcAt.cad05_id = fcAnt.cad05_id " +
                           $"WHERE fcAt.fin05_id = {caixaid} " +
                            "AND fcAnt.cad05_id = fcAt.cad05_id " +
                            "AND fcAnt.fin05_datahorafechamento < fcAt.fin05_datahoraabertura ORDER BY fcAnt.fin05_datahorafechamento DESC;";

            return QueryFirstOrDefault<CaixaInfo>(query);
        }

        /// <summary>
        /// Reads the caixa a sale document was recorded in, or null when the sale is not found.
        /// </summary>
        public long? GetCaixaByVendaId(long vendaid)
        {
            string query = $"SELECT fin05_id CaixaId FROM dbo.dvs01_informacoes WHERE dvs01_id = {vendaid}";

            return QueryFirstOrDefault<long?>(query);
        }

        /// <summary>
        /// Matches on the calendar day of opening only, so with several caixas opened that day, the
        /// first row returned is used.
        /// </summary>
        public long? GetCaixaPorDataAbertura(Guid empresaid, DateTime dataAbertura, string tipoCaixa = "V")
        {
            string query = "SELECT fc.fin05_id CaixaId FROM fin05_caixas fc " +
                           $"WHERE fc.ent01_empresaid = '{empresaid}' " +
                           "AND fc.fin05_tipocaixa = @tipoCaixa " +
                           $"AND CAST(fc.fin05_datahoraabertura AS DATE) = '{dataAbertura:yyyy-MM-dd}' ";

            return QueryFirstOrDefault<long?>(query, new { tipoCaixa });
        }

        /// <summary>
        /// Builds the combo list of caixas opened on one day. Each description reads "OPERATOR NAME
        /// - Turno: n [Abert. dd/MM/yyyy HH:mm]" and has " - Fech:dd/MM/yyyy HH:mm" inside the
        /// brackets once the caixa is closed.
        /// </summary>
        public List<SimpleCombo<string>> GetCaixasData(Guid empresaid, DateTime data, string tipoCaixa = "V", bool opcaotodos = true)
        {
            string query = "SELECT fcv.fin05_id Id, " +
                           "UPPER (ee.ent01_nome) + ' - Turno: ' + CAST(fcv.fin05_turno AS VARCHAR(2)) + ' [Abert. ' + FORMAT (fcv.fin05_datahoraabertura, 'dd/MM/yyyy HH:mm') + " +
                           "CASE WHEN fcv.fin05_datahorafechamento IS NULL THEN ']' ELSE ' - Fech:' + FORMAT (fcv.fin05_datahorafechamento, 'dd/MM/yyyy HH:mm') + ']' END Descricao " +
                           "FROM fin05_caixas fcv " +
                           "INNER JOIN ent01_entidades ee ON ee.ent01_id = fcv.ent01_operadorid " +
                           $"WHERE fcv.ent01_empresaid = '{empresaid}' " +
                           "AND fcv.fin05_tipocaixa = @tipoCaixa " +
                           $"AND FORMAT(fcv.fin05_datahoraabertura, 'yyyy/MM/dd') = '{data:yyyy/MM/dd}';";

            List<SimpleCombo<string>> caixas = Query<SimpleCombo<string>>(query, new { tipoCaixa }).ToList();

            if (caixas.Count() > 1 & opcaotodos)
                caixas.Insert(0, new SimpleCombo<string>() { Id = "%", Descricao = "TODOS" });

            return caixas;
        }

        /// <summary>
        /// Builds the same turn and open/close description as the combos, without the operator
        /// name. The caixa must also belong to the given PDV, otherwise null is returned.
        /// </summary>
        public string GetCaixaDescricao(long caixaid, int pdvid)
        {
            string query = "SELECT ' Turno: ' + CAST(fcv.fin05_turno AS VARCHAR(2)) + ' [Abert. ' + FORMAT (fcv.fin05_datahoraabertura, 'dd/MM/yyyy HH:mm') + " +
                           "CASE WHEN fcv.fin05_datahorafechamento IS NULL THEN ']' ELSE ' - Fech:' + FORMAT (fcv.fin05_datahorafechamento, 'dd/MM/yyyy HH:mm') + ']' END Descricao " +
                           "FROM fin05_caixas fcv " +
                           $"WHERE fcv.fin05_id = {caixaid} " +
                           $"AND fcv.cad05_id = {pdvid}";

            return QueryFirstOrDefault<string>(query);
        }

        /// <summary>
        /// Lists only closed caixas whose opening date or closing date falls within the range. A
        /// caixa opened before the range and closed inside it is still included.
        /// </summary>
        public List<SimpleCombo<string>> GetCaixasPorPeriodo(Guid empresaid, string datainicial, string datafinal, string tipocaixa = "V", bool considerarbloqueio = false)
        {
            string query = "SELECT fcv.fin05_id Id, " +
                            "UPPER (ee.ent01_nome) + ' - Turno: ' + CAST(fcv.fin05_turno AS VARCHAR(2)) + ' [Abert. ' + FORMAT (fcv.fin05_datahoraabertura, 'dd/MM/yyyy HH:mm') + " +
                            "CASE WHEN fcv.fin05_datahorafechamento IS NULL THEN ']' ELSE ' - Fech:' + FORMAT (fcv.fin05_datahorafechamento, 'dd/MM/yyyy HH:mm') + ']' END Descricao " +
                            "FROM fin05_caixas fcv " +
                            "INNER JOIN ent01_entidades ee ON ee.ent01_id = fcv.ent01_operadorid " +
                            $"WHERE fcv.ent01_empresaid = '{empresaid}' " + 
                            "AND (CAST(fcv.fin05_datahoraabertura AS DATE) BETWEEN @datainicial AND @datafinal " +
                            "OR CAST(fcv.fin05_datahorafechamento AS DATE) BETWEEN @datainicial AND @datafinal) " +
                            "AND fcv.fin05_datahorafechamento IS NOT NULL ";

            // Type "V" means caixas bound to a PDV. Any other value selects caixas with no PDV,
            // whatever letter is passed.
            if (tipocaixa == "V") 
                query += " AND fcv.cad05_id IS NOT NULL ";
            else
                query += " AND fcv.cad05_id IS NULL ";

            // With considerarbloqueio, caixas that already carry a reconciliation time or
            // reconciliation user are left out.
            if (considerarbloqueio)
                query += " AND fcv.fin05_datahoraconciliacao IS NULL AND fcv.seg02_id_conciliacao IS NULL ";

            query += "ORDER BY fcv.fin05_datahoraabertura DESC";
            return Query<SimpleCombo<string>>(query, new { datainicial, datafinal }).ToList();
        }

        /// <summary>
        /// Returns the receipt text of a payment of the sale. With several payments, the query sets
        /// no order, so which receipt comes first depends on the database.
        /// </summary>
        public string GetComprovanteDocFinanceiro(long documentovendaid)
        {
            string query = "SELECT df.fin10_comprovante AS Comprovante " +
                       "FROM dbo.dvs03_pagamentos dv " +
                       "INNER JOIN dbo.fin10_documentofinanceiroinfo df ON df.fin10_id = dv.fin10_id " +
                       $"WHERE dv.dvs01_id = {documentovendaid}";

            return Query<string>(query).FirstOrDefault();
        }

        /// <summary>
        /// Returns the opening date of the newest caixa as text in dd/MM/yyyy format, or null when
        /// none exists. For type "V", pdvid must have a value or reading .Value throws. Any other
        /// type filters on caixa type 'T' instead.
        /// </summary>
        public string GetDataUltimoCaixa(string tipoCaixa = "V", int? pdvid = null)
        {
            string query = "SELECT TOP 1  FORMAT(cv.fin05_datahoraabertura, 'dd/MM/yyyy') AS DataCaixa FROM dbo.fin05_caixas cv WHERE " +
                           (tipoCaixa == "V" ? $"cv.cad05_id = {pdvid.Value} " : "cv.fin05_tipocaixa = 'T' ") +
                           "ORDER BY CAST(cv.fin05_datahoraabertura AS DATE) DESC";

            return Query<string>(query).FirstOrDefault();
        }

        /// <summary>
        /// Lists the items of one product sold in a caixa. Only sales with situation -1 and
        /// products whose group has tip04_id 2 are included. operadorid is matched with LIKE, so
        /// "%" covers all operators.
        /// </summary>
        public dynamic GetDetalhesProduto(long caixaid, string produtoid, string operadorid, bool hidecheckedmov)
        {
            // ValorAD is the item's freight plus its negotiations: operation 'D' adds and any
            // other operation subtracts. For example, freight 1.00 with a 'D' of 0.50 and another
            // of 0.20 gives 1.30. Checked is 1 only when both the review date and the review user
            // are set.
            string query = "SELECT di.dvs01_id Id, dp.dvs02_id ItemId, 'PRD' TipoId, 2 AcaoCTXLevel, di.dvs01_datahoramovimento DataMovimento , " +
                              "di.dvs01_codigo CodigoVenda, dp.dvs02_produtocodigo ProdutoCodigo, UPPER(dp.dvs02_produtodescricao) ProdutoDescricao, " +
                              "ROUND(dp.dvs02_quantidade, 3) Quantidade, ROUND(dp.dvs02_valorunitario, 3) ValorUnitario, " +
                              "ROUND (dp.dvs02_valorfrete + ISNULL (SUM (dn.dvs09_valor * IIF(dn.dvs09_operacao = 'D', 1, -1)), 0), 2) ValorAD, " +
                              "dp.dvs02_totalliquido ValorTotal, CASE WHEN dp.dvs02_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL THEN 1 ELSE 0 END Checked, " +
                              "ee.ent01_nome Funcionario, di.sis06_id TransacaoId " +
                              "FROM dvs01_informacoes di " +
                              "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid " +
                              "INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id " +
                              "LEFT JOIN dbo.dvs09_negociacoesad dn ON dn.dvs01_id = dp.dvs01_id AND dn.dvs02_id = dp.dvs02_id " +
                              "INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id " +
                              "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                             $"WHERE di.fin05_id = {caixaid} " +
                              "AND dp.prd01_id = @produtoid " +
                              "AND di.ent01_operadorid LIKE @operadorid " +
                              "AND di.dvs01_situacao = -1 " +
                              "AND pg.tip04_id = 2 ";

            // Leaves out items where both review fields are set. An item with just one of them set
            // still shows, as unchecked.
            if (hidecheckedmov)
                query += "AND dp.dvs02_ConferenciaData IS NULL AND dp.seg02_conferenciausuario IS NULL ";

            // The GROUP BY is needed because SUM over the left-joined negotiations would otherwise
            // make more than one row per item. Each non-aggregated column must be listed here.
            query += "GROUP BY di.dvs01_id, dp.dvs02_id, di.dvs01_datahoramovimento, di.dvs01_codigo, dp.dvs02_produtocodigo, " +
                              "UPPER(dp.dvs02_produtodescricao), ROUND(dp.dvs02_quantidade, 3), ROUND(dp.dvs02_valorunitario, 3), " +
                              "dp.dvs02_valorfrete, dp.dvs02_totalliquido, dp.dvs02_conferenciadata, dp.seg02_conferenciausuario, ee.ent01_nome, di.sis06_id ";

            query += "ORDER BY di.dvs01_id DESC;";

            return Query<dynamic>(query, new { produtoid, operadorid });
        }

        /// <summary>
        /// Lists the financial document types enabled for the caixa's PDV, through its transaction
        /// and company. Each row is a blank entry that repeats the given operator and caixa ids,
        /// with action 'S', the current server time, and zero quantity and value. DISTINCT merges
        /// duplicate links.
        /// </summary>
        public dynamic GetDocumentosFinanceirosCaixa(long caixaid, string operadorid)
        {
            string query = "SELECT DISTINCT " +
                           "@operadorid OperadorId" +
                          $", {caixaid} CaixaId" +
                           ", adf.aux10_id Id, 'S' Acao, GETDATE() Data, adf.aux10_descricao Descricao, 1 PermiteLancamentoCego, 0 Quantidade, " +
                           "'DFE' TipoId, 0 ValorInformado " +
                           "FROM fin05_caixas fcv " +
                           "INNER JOIN cad05_pdvs cpv ON fcv.cad05_id = cpv.cad05_id " +
                           "INNER JOIN rel08_aux10xent01xsis06 raxx ON raxx.sis06_id = cpv.sis06_id AND raxx.ent01_id = cpv.ent01_empresaid " +
                           "INNER JOIN aux10_documentosfinanceiros adf ON adf.aux10_id = raxx.aux10_id " +
                           $"WHERE fcv.fin05_id = {caixaid};";

            return Query<dynamic>(query, new { operadorid });
        }

        /// <summary>
        /// Lists payments that can be reprinted. These are payments of completed sales (situation
        /// -1) in the caixa by the given operator and company whose document type has a receipt.
        /// Value is formatted as text with two decimals.
        /// </summary>
        public dynamic GetDocumentosFinanceirosReimpressao(string empresaId, long caixaId, string operadorid)
        {
            string query = "SELECT inf.dvs01_id AS Id " +
                            ",inf.dvs01_codigo AS CodVenda " +
                            ",FORMAT(inf.dvs01_datahoramovimento, 'dd/MM/yyyy') AS Data " + 
                            ",FORMAT(inf.dvs01_datahoramovimento, 'HH:mm:ss') AS Hora " +
                            ",dvs.aux10_id AS DocumentoId " +
                            ",UPPER(doc.aux10_descricao) AS Documento " +
                            ",dvs.dvs03_id AS PagamentoId " + 
                            ",fin.fin08_id AS CartaoId " +
                            ",FORMAT(dvs.dvs03_valor, 'N2') AS Valor " +
                            ",fin.fin10_comprovante AS Comprovante " +
                            "FROM dbo.dvs03_pagamentos dvs " +
                            "INNER JOIN dbo.dvs01_informacoes inf ON inf.dvs01_id = dvs.dvs01_id " +
                            "INNER JOIN dbo.aux10_documentosfinanceiros doc ON doc.aux10_id = dvs.aux10_id " +
                            "LEFT JOIN dbo.fin10_documentofinanceiroinfo fin ON dvs.fin10_id = fin.fin10_id " +
                            "WHERE inf.dvs01_situacao = -1 AND doc.aux10_possuicomprovante = 1 " +
                           $"AND inf.fin05_id = {caixaId} " +
                            "AND inf.ent01_empresaid = @empresaId " +
                            "AND inf.ent01_operadorid = @operadorid " +
                            "AND IIF((doc.aux10_id = 'PIX' OR doc.aux10_id = 'TEF'),fin.fin10_comprovante,'') IS NOT NULL " +
                            "ORDER BY inf.dvs01_datahoramovimento DESC";

            // ToList materializes the rows before they are returned as a dynamic value.
            return Query<dynamic>(query, new { empresaId, operadorid }).ToList();
        }

        /// <summary>
        /// Lists the events recorded for a caixa, with the operator's name and masked document
        /// number and the login of the user who recorded each event.
        /// </summary>
        public dynamic GetEventosCaixa(long caixaid, string operadorid)
        {
            string query = "SELECT ev.fin13_id Id " +
                            ",ev.fin05_id CaixaId " +
                            ",ev.ent01_operadorid OperadorId " +
                            ",CONCAT(en.ent01_nome, ' (', dbo.FN_MaskCpfCnpj(en.ent01_codigo), ')') Operador " +
                            ",ev.tip10_id TipoId " +
                            ",FORMAT(ev.fin13_datahora, 'dd/MM/yyyy') Data " +
                            ",FORMAT(ev.fin13_datahora, 'HH:mm') Hora " +
                            ",ev.fin13_historico Historico " +
                            ",ev.seg02_id UsuarioId " +
                            ",UPPER(us.seg02_login) Usuario " +
                            "FROM dbo.[fin13_caixas-totais-eventos] ev " +
                            "INNER JOIN dbo.ent01_entidades en ON en.ent01_id = ev.ent01_operadorid " +
                            "INNER JOIN dbo.seg02_usuarios us ON us.seg02_id = ev.seg02_id " +
                            "WHERE " +
                            $"ev.fin05_id = {caixaid} ";

            // A null, empty or "%" operator returns events of all operators. Otherwise only that
            // operator's events are returned.
            if (!string.IsNullOrEmpty(operadorid) && operadorid != "%")
                query += "AND ev.ent01_operadorid = @operadorid";

            return Query<dynamic>(query, new { operadorid });
        }

        /// <summary>
        /// Loads one caixa entry as a single JSON object, with its negotiation nested under
        /// Negociacao, and deserializes it. Source and destination accounts come from the entry's
        /// account movements.
        /// </summary>
        public CaixaVendaLancamento GetLancamento(long lancamentoid)
        {
            // TipoContaId takes the destination account's type for 'REC' entries and the origin
            // account's type for 'PAG' entries. Other entry types get null.
            string query = "SELECT fcl.fin25_id Id, CAST(fc.fin05_datahoraabertura AS DATE) CaixaData, fcl.fin05_id CaixaId, fc.fin05_turno CaixaTurno, " +
                                "fcl.fin25_carro Carro, fcD.fin07_codigo ContaDestino, CONCAT (fcD.fin07_codigo, '-', fcD.fin07_descricao) ContaDestinoDescricao, " +
                                "fcO.fin07_codigo ContaOrigem, CONCAT (fcO.fin07_codigo, '-', fcO.fin07_descricao) ContaOrigemDescricao, " +
                                "fcl.fin25_data Data, fcl.fin25_descricao Descricao, fcl.aux10_id DocumentoFinanceiroId, fcl.fin10_id DocumentoFinanceiroInfoId, " +
                                "fc.ent01_empresaid EmpresaId, fcl.fin25_km KM, fcl.fin25_motorista Motorista, " +
                               $"JSON_QUERY(({FinanceiroNegociacao.GetSqlQuery("fin25", false, null)}WHERE rf.fin25_id = fcl.fin25_id FOR JSON PATH)) Negociacao, " +
                                "fcl.fin25_observacao Observacao, fcl.ent01_operadorid OperadorId, eef.ent01_nome OperadorNome, fcl.fin25_origemid OrigemId, " +
                                "fcl.fin25_placa Placa, fcl.fin01_id PlanoDeContaId, " +
                                "CASE fcl.tip10_id WHEN 'REC' THEN fcD.fin07_tipo WHEN 'PAG' THEN fcO.fin07_tipo ELSE NULL END TipoContaId, fcl.tip10_id TipoId, " +
                                "fcl.sis06_id TransacaoId, fcl.fin25_valor Valor, tl.tip10_viasimpressao ViasImpressao " +
                                "FROM dbo.fin05_caixas fc " +
                                "INNER JOIN [fin25_caixas-lancamentos] fcl ON fc.fin05_id = fcl.fin05_id " +
                                "INNER JOIN ent01_entidades eef ON eef.ent01_id = fcl.ent01_operadorid " +
                                "INNER JOIN tip10_lancamentoscaixa tl ON tl.tip10_id = fcl.tip10_id " +
                                "LEFT JOIN (SELECT pvt.Id, pvt.Origem ContaOrigem, pvt.Destino ContaDestino, pvt.Valor FROM (SELECT fm.fin25_id Id, " +
                                "CASE fm.aux10_id WHEN 'SAQ' THEN 'Origem' WHEN 'PRE' THEN 'Destino' END Tipo, fc.fin07_id ContaId, fm.fin09_valor Valor " +
                                             $"FROM fin09_movimentacoescc fm INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id WHERE fm.fin25_id = {lancamentoid}) SourceTable " +
                                "PIVOT (MAX(ContaId) FOR Tipo IN(Origem, Destino)) pvt) mov ON mov.Id = fcl.fin25_id " +
                                "LEFT JOIN fin07_contascorrentes fcD ON fcD.fin07_id = mov.ContaDestino " +
                                "LEFT JOIN fin07_contascorrentes fcO ON fcO.fin07_id = mov.ContaOrigem " +
                               $"WHERE fcl.fin25_id = {lancamentoid} " +
                                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            IEnumerable<string> lancamentoJson = Query<string>(query);

            // The JSON chunks are joined before parsing. A null result from Query gives null.
            return lancamentoJson != null ? string.Join("", lancamentoJson).Deserializejson<CaixaVendaLancamento>() : null;
        }

        /// <summary>
        /// Lists the fuel dispensing records of a caixa, filtered by employee with LIKE so "%"
        /// covers all. Checked is 1 only when both review fields are set, and hidecheckedmov hides
        /// just those records.
        /// </summary>
        public List<LancamentoAbastecimento> GetLancamentosAbastecimentos(long caixaid, string operadorid, bool hidecheckedmov)
        {
            string query = "SELECT ca.cmb06_id Id, ca.cmb06_abastecimentoid ItemId, 1 AcaoCTXLevel, ca.cmb06_bicodescricao BicoDescricao, " +
                                "ca.cmb06_bico BicoNumero, IIF(ca.cmb06_conferenciadata IS NOT NULL AND ca.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked, " +
                                "FORMAT(ca.cmb06_datahoramovimento, 'dd/MM/yyyy') Data, FORMAT(ca.cmb06_datahoramovimento, 'HH:mm') Hora, " +
                                "ca.cmb06_encerrantefinal Encerrante, ee.ent01_nome Funcionario , ca.cmb06_quantidade Quantidade, ca.cmb06_tipouso Tipo , " +
                                "'CMB' TipoId, 'SAI' Transacao, ROUND(ca.cmb06_valorcusto, 2) ValorCusto, ROUND(ca.cmb06_vplaplicada, 2) VPL, " +
                                "ROUND(ca.cmb06_valortotal, 2) Valor " +
                                "FROM cmb06_abastecimentos ca " +
                                "INNER JOIN ent01_entidades ee ON ee.ent01_id = ca.ent07_funcionarioid " +
                                "LEFT JOIN dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id " +
                               $"WHERE ca.fin05_id = {caixaid} " +
                                "AND ca.ent07_funcionarioid LIKE @operadorid ";

            if (hidecheckedmov)
                query += "AND ca.cmb06_conferenciadata IS NULL AND ca.seg02_conferenciausuario IS NULL ";

            query += "ORDER BY ca.cmb06_datahoramovimento DESC;";

            // If Query yields null, an empty list is returned instead, so callers always get a
            // list.
            return Query<LancamentoAbastecimento>(query, new { operadorid })?.ToList() ?? new List<LancamentoAbastecimento>();
        }

        #endregion
    }
}
