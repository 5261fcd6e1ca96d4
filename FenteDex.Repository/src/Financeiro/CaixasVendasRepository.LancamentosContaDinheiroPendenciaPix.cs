/*
 * Lists the entries of one cash register (caixaid) for the operators matching a pattern, grouped
 * by payment document code: CTB, DH, PDP, PIX and PPG, plus a per-operator detail listing. Each
 * method builds a SELECT string in C#. The numeric register id and the deleted flag go into the
 * text as literals, while operadorid (and tipoid or empresaid where used) are bound as named
 * parameters. The string then goes to the inherited Query helper, and rows map onto the result
 * type by column alias. The methods share no state, and each turns a null result from Query into
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {

        /// <summary>
        /// Returns the CTB title settlement entries of a register. A query is built only when
        /// tipoCaixa is "T", and the default "V" gives no SQL branch. showdeleted picks entries
        /// whose title has fin03_removidocaixa 1 instead of 0.
        /// </summary>
        public List<LancamentoContaBancaria> GetLancamentosCTB(long caixaid, string operadorid, string tipoCaixa = "V", bool showdeleted = false)
        {
            // Starts empty and is filled only inside the "T" branch below.
            var psql = string.Empty;

            if (tipoCaixa == "T")
            {
                // DISTINCT collapses identical rows that the chain of joins through negotiation,
                // movement and account can repeat for one settlement. Checked is 1 only when both
                // the conference date and the conference user are set. Valor comes from the
                // negotiation row rounded to two places, not from the settlement header. Reversed
                // settlements (fin04_estornado = 0 filter) and types other than CMP, BXT and BXP
                // are excluded.
                psql = $@"SELECT DISTINCT  "
                    + "   tt.fin05_id Id, "
                    + "   0 AlteradoManutencaoCaixa, "
                    + "   0 Abastecimento, "
                    + "   tt.fin04_id ItemId , "
                    + "   'TIT' TipoId , "
                    + "   1 AcaoCTXLevel , "
                    + "   IIF(tt.fin04_dataconferencia IS NOT NULL AND tt.seg02_conferenciaid IS NOT NULL, 1, 0) Checked , "
                    + "   FORMAT(tt.fin04_datamovimento, 'dd/MM/yyyy') Data , "
                    + "   FORMAT(tt.fin04_datamovimento, 'HH:mm') Hora , "
                    + "   CONCAT('Banco: ',cc.fin07_codigo, ' | Ag. ', cc.fin07_agencia, ' | C/C:', cc.fin07_numeroconta) Conta , "
                    + "   CAST(tt.fin04_dataconferencia AS DATETIME) ConferenciaData , "
                    + "   CAST(tt.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario , "
                    + "   CONCAT(ft.sis06_id,' - BAIXA DE TÍTULOS') Codigo , "
                    + "   ftn.aux10_id DocFId , "
                    + "   ee.ent01_nome Funcionario , "
                    + "   ft.sis06_id TransacaoId , "
                    + "   ROUND(ftn.fin16_valor, 2) Valor "
                    + "FROM fin04_tituloslancamentos tt "
                    + "INNER JOIN rel17_fin03xfin04 rf ON rf.fin04_id = tt.fin04_id "
                    + "INNER JOIN fin03_titulos ft ON ft.fin03_id = rf.fin03_id "
                    + "INNER JOIN fin05_caixas fc ON fc.fin05_id = tt.fin05_id  "
                    + "INNER JOIN [fin16_tituloslancamentos-negociacao] ftn ON ftn.fin04_id = tt.fin04_id "
                    + "INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ftn.aux10_id  "
                    + "INNER JOIN dbo.fin09_movimentacoescc fm ON fm.fin10_id = ftn.fin10_id  "
                    + "INNER JOIN dbo.fin07_contascorrentes cc ON cc.fin07_id = fm.fin07_id "
                    + "INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = ftn.fin10_id "
                    + "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = tt.ent01_operadorcaixaid "
                    + $@"WHERE "
                    + $@"tt.fin05_id = {caixaid} "
                    + "AND tt.tip06_id IN ( 'CMP', 'BXT', 'BXP' ) "
                    + "AND tt.fin04_estornado = 0 "
                    + "AND tt.ent01_operadorcaixaid LIKE @operadorid "
                    + "AND ftn.aux10_id = 'CTB' "
                    + "AND ft.fin03_removidocaixa = " + (showdeleted ? "1" : "0") + " ";
                // Newest settlement id first. This is appended after the WHERE text so that it
                // stays the last clause.
                psql += "ORDER BY tt.fin04_id DESC;";
            }

            // The anonymous object supplies @operadorid. Because the SQL compares with LIKE, a
            // pattern containing wildcards can match several operators.
            return Query<LancamentoContaBancaria>(psql, new { operadorid })?.ToList() ?? new List<LancamentoContaBancaria>();
        }

        /// <summary>
        /// Lists the raw launches of one register for the matching operators, each with its type,
        /// account plan and conference state. hidecheckedmov keeps only unconferred launches, and a
        /// non-empty tipoid narrows the list to one launch type.
        /// </summary>
        public List<LancamentoDetalheOperador> GetLancamentosDetalhesPorOperador(long caixaId, string operadorid, string tipoid, bool hidecheckedmov = false)
        {
            var psql = "";
            // Anexo is 1 when at least one sis20 attachment has an origin id that, cast to BIGINT,
            // equals the launch id, and 0 otherwise. The first Historico joins the plan code and
            // description, for example "12 - description", or is empty when the LEFT JOIN finds no
            // plan. The launch type is an INNER JOIN, so launches without a matching tip10 row are
            // dropped.
            psql += "SELECT lac.fin05_id Id, " +
                    "1 AcaoCTXLevel, " +
                    "ISNULL((SELECT TOP (1) 1 FROM sis20_anexos ax WHERE CAST(ax.sis20_origemid AS BIGINT) = lac.fin25_id), 0) Anexo ," +
                    "IIF(fp.fin01_id IS NOT NULL, CONCAT(lac.fin01_id, ' - ', fp.fin01_descricao), '') Historico, " +
                    "lac.fin25_id ItemId , " +
                    "lac.ent01_operadorid OperadorId , " +
                    "lac.fin01_id PlanoDeContaId , " +
                    "tip.tip10_id TipoId , " +
                    "tip.tip10_descricao TipoDescricao , " +
                    "lac.sis06_id TransacaoId , " +
                    "lac.fin25_observacao Observacao , " +
                    "lac.fin25_historico Historico , " +
                    "ROUND(lac.fin25_valor, 2) Valor , " +
                    "FORMAT(lac.fin25_data, 'dd/MM/yyyy') Data , " +
                    "FORMAT(lac.fin25_data, 'HH:mm:ss') Hora , " +
                    "CASE WHEN lac.fin25_conferenciadata IS NOT NULL AND " +
                    "lac.seg02_conferenciausuario IS NOT NULL THEN 1 ELSE 0 END Checked , ee.ent01_nome Funcionario " +
                    "FROM dbo.[fin25_caixas-lancamentos] lac " +
                    "INNER JOIN ent01_entidades ee ON ee.ent01_id = lac.ent01_operadorid " +
                    "INNER JOIN dbo.tip10_lancamentoscaixa tip ON tip.tip10_id = lac.tip10_id " +
                    "LEFT JOIN fin01_planodecontas fp ON fp.fin01_id = lac.fin01_id ";
            // The operator filter comes first so the optional conditions below can all start with
            // AND.
            psql += "WHERE lac.ent01_operadorid LIKE @operadorid ";
            // caixaId is a long, so it is written straight into the text as a number.
            psql += $"AND lac.fin05_id = {caixaId} ";
            // The unconferred filter requires both conference fields to be NULL. That is the exact
            // opposite of the Checked = 1 rule in the select list.
            if (hidecheckedmov)
                psql += "AND lac.fin25_conferenciadata IS NULL AND lac.seg02_conferenciausuario IS NULL ";
            // A null or empty tipoid adds no condition. @tipoid is still passed below, but the SQL
            // then simply does not reference it.
            if (!string.IsNullOrEmpty(tipoid))
                psql += "AND tip.tip10_id = @tipoid ";
            // Most recent launch first, by full date and time rather than the formatted text
            // columns.
            psql += "ORDER BY lac.fin25_data DESC";

            return Query<LancamentoDetalheOperador>(psql, new { operadorid, tipoid })?.ToList() ?? new List<LancamentoDetalheOperador>();
        }

        /// <summary>
        /// Returns the DH entries of a register as a UNION ALL of sale payments and register
        /// launches. Both branches must keep the same 18 columns in the same order, because UNION
        /// ALL matches columns by position.
        /// </summary>
        public List<LancamentoDinheiro> GetLancamentosDH(long caixaid, string operadorid, bool showdeleted = false)
        {
            // First branch: sale payments with document DH. Valor is the payment minus the
            // absolute change, so payment 50.00 with change -7.50 or 7.50 gives 42.50 either way.
            // Venda is 1 here to tell these rows from launches. Only sales with dvs01_situacao =
            // -1 are taken. showdeleted applies only to this branch, through dvs03_removidocaixa.
            var psql = $@"SELECT "
                     + "dp.dvs01_id Id , "
                     + "ISNULL((SELECT TOP(1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento , "
                     + "dp.dvs03_id ItemId , "
                     + "'DFE' TipoId , "
                     + "1 AcaoCTXLevel , "
                     + "dp.aux10_id DocFId , "
                     + "FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data , "
                     + "FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora , "
                     + "di.dvs01_codigo Codigo , "
                     + "di.sis06_id TipoOperacao , "
                     + "CAST(dp.dvs03_conferenciadata AS DATETIME) ConferenciaData , "
                     + "CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario , "
                     + "CASE WHEN dp.dvs03_conferenciadata IS NOT NULL  AND dp.seg02_conferenciausuario IS NOT NULL THEN 1 ELSE 0 END Checked , "
                     + "ee.ent01_nome Funcionario , "
                     + "'' Historico , "
                     + "di.sis06_id TransacaoId , "
                     + "1 Venda , "
                     + "(ROUND (dp.dvs03_valor, 2) - ABS (ROUND (dt.dvs06_totaltroco, 2))) Valor "
                     + "FROM dvs01_informacoes di "
                     + "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid "
                     + "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id "
                     + "INNER JOIN dvs06_totais dt ON dt.dvs01_id = di.dvs01_id "
                     + "WHERE dp.aux10_id = 'DH' "
                     + $@"AND di.fin05_id = {caixaid} "
                     + "AND di.ent01_operadorid LIKE @operadorid "
                     + "AND di.dvs01_situacao = -1 "
                     + "AND dp.dvs03_removidocaixa = " + (showdeleted ? "1" : "0") + " "
            + "UNION ALL ";
            // Second branch: register launches of type DFE, REC or TCQ whose linked negotiation is
            // DH. ItemId prefers the account movement id and falls back to the launch id when the
            // LEFT JOIN finds no movement. For TCQ the value is negated (100.00 becomes -100.00),
            // and the historico is added to Codigo in parentheses after "transaction-launch".
            psql += $@"SELECT fcl.fin05_id Id , "
                    + "0 Abastecimento , "
                    + "ISNULL(fm.fin09_id, fcl.fin25_id) ItemId , "
                    + "'DFE' TipoId , "
                    + "1 AcaoCTXLevel , "
                    + "fn.aux10_id DocFId , "
                    + "FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data , "
                    + "FORMAT(fcl.fin25_data, 'HH:mm') Hora , "
                    + "IIF(fcl.tip10_id = 'TCQ', CONCAT (fcl.sis06_id, '-', fcl.fin25_id, ' (', fcl.fin25_historico, ')' ), CONCAT (fcl.sis06_id, '-', fcl.fin25_id)) Codigo , "
                    + "ISNULL(fm.sis06_id, fcl.sis06_id) TipoOperacao , "
                    + "CAST(fcl.fin25_conferenciadata AS DATETIME) ConferenciaData , "
                    + "CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario , "
                    + "CASE WHEN fcl.fin25_conferenciadata IS NOT NULL  AND fcl.seg02_conferenciausuario IS NOT NULL THEN 1 ELSE 0 END Checked , "
                    + "ee.ent01_nome Funcionario , "
                    + "fcl.fin25_historico Historico , "
                    + "fcl.sis06_id TransacaoId , "
                    + "0 Venda , "
                    + "IIF(fcl.tip10_id = 'TCQ', ROUND(fcl.fin25_valor, 2) * -1, ROUND(fcl.fin25_valor, 2)) Valor "
                    + "FROM [fin25_caixas-lancamentos] fcl "
                    + "INNER JOIN rel29_fin25xfin19 rf ON rf.fin25_id = fcl.fin25_id "
                    + "INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id  "
                    + "LEFT JOIN fin09_movimentacoescc fm ON fm.fin25_id = fcl.fin25_id "
                    + "INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid "
                    + $@"WHERE fcl.fin05_id = {caixaid} "
                    + "AND fn.aux10_id = 'DH' "
                    + "AND fcl.ent01_operadorid LIKE @operadorid "
                    + "AND fcl.tip10_id IN ( 'DFE', 'REC', 'TCQ' ) ";
            // This ORDER BY sorts the whole union. Id names the first branch's alias, which is the
            // sale id there and the register id in the launch branch.
            psql += "ORDER BY Id DESC";
            // Only @operadorid is bound. It is used by the LIKE in both branches.
            return Query<LancamentoDinheiro>(psql, new { operadorid })?.ToList() ?? new List<LancamentoDinheiro>();
        }

        /// <summary>
        /// Returns the treasury view of DH movement for a register. It is made of an optional
        /// account balance row, register launches and title settlements grouped per settlement, all
        /// joined by UNION ALL into one 16-column shape.
        /// </summary>
        public List<LancamentoDinheiro> GetLancamentosDHTesouraria(long caixaid, string operadorid, string empresaid, bool hidecheckedmov = false)
        {
            // Built up in steps because the balance block in front of it is optional.
            var psql = string.Empty;

            // Reads the company's sis08_exibirsaldocaixatesouraria flag. If no row exists,
            // QueryFirstOrDefault yields false and the balance row is left out.
            var exibirSaldoDiario = QueryFirstOrDefault<bool>("SELECT sis08_exibirsaldocaixatesouraria FROM sis08_parametrosempresas WHERE ent01_empresaid = @empresaid", new { empresaid });
            if (exibirSaldoDiario)
            {
                // Takes the latest balance on or before today of the company's CTL account, as a
                // single TOP (1) row. It sits in a derived table (TopSaldo) because an ORDER BY
                // inside a UNION ALL branch is only allowed there. Data, Hora and ConferenciaData
                // come from the application clock, not the database. Checked is fixed at 1, and
                // this row is not touched by hidecheckedmov.
                psql += $"SELECT * FROM ( SELECT TOP (1) "
                        + "	 fcs.fin07_id Id "
                        + "	, fcs.fin07_id ItemId "
                        + "	, 'DFE' TipoId "
                        + "	, 1 AcaoCTXLevel "
                        + "	, 'DH' DocFId "
                        + $"	, '{DateTime.Now:dd/MM/yyyy}' Data "
                        + $"	, '{DateTime.Now:HH:mm}' Hora "
                        + "	, CONCAT('SALDO CONTA - ', fc.fin07_descricao)	Codigo "
                        + "	, '' TipoOperacao "
                        + $"	, '{DateTime.Now:dd/MM/yyyy HH:mm}' ConferenciaData "
                        + "	, '' ConferenciaUsuario "
                        + "	, 1 Checked "
                        + "	, '' Funcionario "
                        + "	, CONCAT('SALDO CONTA - ', fc.fin07_descricao) Historico "
                        + "	, ''	TransacaoId "
                        + "	, fcs.fin24_saldofinal Valor "
                        + "FROM dbo.rel01_ent01xtip01 re "
                        + "INNER JOIN dbo.fin07_contascorrentes fc ON fc.ent01_id = re.ent01_id "
                        + "INNER JOIN dbo.[fin24_contascorrentes-saldos] fcs ON fcs.fin07_id = fc.fin07_id "
                        + "WHERE re.ent01_id = @empresaid "
                        + "AND fc.fin07_tipo = 'CTL' "
                        + $"AND CAST(fcs.fin24_data AS DATE) <= '{DateTime.Now:yyyy-MM-dd}' "
                        + "ORDER BY fcs.fin24_data DESC "
                        + ") AS TopSaldo UNION ALL ";
            }

            // Launches of the register whose document is DH or unset. The negotiation joins are
            // LEFT, so DocFId can be NULL. A type whose tip10_acao is 'E' is negated, for example
            // 80.00 becomes -80.00. ConferenciaData is formatted text here, not a date.
            psql += $"SELECT fcl.fin05_id Id ,"
                + " fcl.fin25_id ItemId ,"
                + " 'DFE' TipoId ,"
                + $"1 AcaoCTXLevel ,"
                + $"fn.aux10_id DocFId ,"
                + $"FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data ,"
                + $"FORMAT(fcl.fin25_data, 'HH:mm') Hora ,"
                + $"CONCAT(fcl.sis06_id, '-', fcl.fin25_id, ' (', tl.tip10_descricao, ')') Codigo ,"
                + $"fcl.sis06_id TipoOperacao ,"
                + $"FORMAT(fcl.fin25_conferenciadata, 'dd/MM/yyyy HH:mm') ConferenciaData ,"
                + $"CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario ,"
                + $"IIF(fcl.fin25_conferenciadata IS NOT NULL AND fcl.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked ,"
                + $"ee.ent01_nome Funcionario ,"
                + $"fcl.fin25_historico Historico ,"
                + $"fcl.sis06_id TransacaoId ,"
                + $"IIF(tl.tip10_acao = 'E', ROUND(fcl.fin25_valor, 2) * -1, ROUND(fcl.fin25_valor, 2)) Valor "
                + "FROM [fin25_caixas-lancamentos] fcl "
                + "INNER JOIN dbo.tip10_lancamentoscaixa tl ON tl.tip10_id = fcl.tip10_id "
                + "LEFT JOIN rel29_fin25xfin19 rf ON rf.fin25_id = fcl.fin25_id "
                + "LEFT JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id "
                + "INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid "
                + $@"WHERE fcl.fin05_id = {caixaid} "
                + "AND (fcl.aux10_id = 'DH' OR fcl.aux10_id IS NULL) "
                + "AND fcl.ent01_operadorid LIKE @operadorid ";
            // Must be appended before the next UNION ALL so that it filters only the launch
            // branch.
            if (hidecheckedmov)
                psql += "AND fcl.fin25_conferenciadata IS NULL AND fcl.seg02_conferenciausuario IS NULL ";

            // Title settlements paid in DH. These rows are grouped per fin04 entry, so COUNT(*)
            // and SUM add up that entry's DH negotiation rows. For example, two rows of 30.00 and
            // 20.00 give Valor 50.00 and Historico "BAIXA DE TÍTULOS - QTD: 2".
            psql += "UNION ALL "
                + "SELECT ftl.fin05_id Id ,"
                + "	 ftl.fin04_id ItemId ,"
                + "	 'DFE' TipoId ,"
                + "	 1 AcaoCTXLevel ,"
                + "	 ftn.aux10_id DocFId ,"
                + "	 FORMAT(ftl.fin04_datamovimento, 'dd/MM/yyyy') Data ,"
                + "	 FORMAT(ftl.fin04_datamovimento, 'HH:mm') Hora ,"
                + "	 CONCAT(ftl.sis06_id, ' - BAIXA DE TÍTULOS') Codigo ,"
                + "	 ftl.sis06_id TipoOperacao ,"
                + "	 FORMAT(ftl.fin04_dataconferencia, 'dd/MM/yyyy HH:mm') ConferenciaData ,"
                + "	 CAST(ftl.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario ,"
                + "	 IIF(ftl.fin04_dataconferencia IS NOT NULL AND ftl.seg02_conferenciaid IS NOT NULL, 1, 0) Checked ,"
                + "	 ee.ent01_nome Funcionario ,"
                + "	 CONCAT('BAIXA DE TÍTULOS - QTD: ', COUNT(*)) Historico ,"
                + "	 ftl.sis06_id TransacaoId ,"
                + "	 SUM(ftn.fin16_valor) Valor "
                + "FROM fin04_tituloslancamentos ftl "
                + "INNER JOIN [fin16_tituloslancamentos-negociacao] ftn ON ftn.fin04_id = ftl.fin04_id "
                + "INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = ftn.aux10_id "
                + "INNER JOIN ent01_entidades ee ON ee.ent01_id = ftl.ent01_operadorcaixaid "
                + $"WHERE ftl.fin05_id = {caixaid} "
                + "AND ftn.aux10_id = 'DH' "
                + "AND ftl.tip06_id IN ( 'CMP', 'BXT', 'BXP' ) "
                + "AND ftl.fin04_estornado = 0 "
                + "AND ftl.ent01_operadorcaixaid  LIKE @operadorid ";
            // Placed before the GROUP BY text so that it stays part of this branch's WHERE clause.
            if (hidecheckedmov)
                psql += "AND ftl.fin04_dataconferencia IS NULL AND ftl.seg02_conferenciaid IS NULL ";
            // Every non-aggregated column of the settlement branch appears here, and the GROUP BY
            // has to change whenever those selected columns change.
            psql += "GROUP BY ftl.fin05_id, ftl.fin04_id, ftn.aux10_id, ftl.fin04_datamovimento, ftl.sis06_id, ftl.fin04_dataconferencia, ftl.seg02_conferenciaid, ee.ent01_nome, ftl.tip06_id ";
            // Sorts the combined result, balance row included, by Id descending.
            psql += "ORDER BY Id DESC";
            // @empresaid is needed only when the balance block is present, and @operadorid is used
            // by both LIKE filters.
            return Query<LancamentoDinheiro>(psql, new { operadorid, empresaid })?.ToList() ?? new List<LancamentoDinheiro>();
        }

        /// <summary>
        /// Returns the sale payments with document PDP in a register. Valor is the rounded payment
        /// with no change subtracted, Venda is always 0, and there is no dvs01_situacao filter.
        /// </summary>
        public List<LancamentoPendenciaPagamento> GetLancamentosPDP(long caixaid, string operadorid, bool showdeleted)
        {
            // CaixaLancamentoId carries the sale's register id. Checked follows the usual rule: 1
            // only when both conference date and user are set. showdeleted switches between
            // payments with dvs03_removidocaixa 1 and 0.
            var psql = $"SELECT "
                     + "dp.dvs01_id Id , "
                     + "di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa, "
                     + "ISNULL((SELECT TOP (1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento , "
                     + "1 AcaoCTXLevel , "
                     + "di.fin05_id CaixaLancamentoId, "
                     + "CASE  "
                     + "   WHEN dp.dvs03_conferenciadata IS NOT NULL "
                     + "   AND dp.seg02_conferenciausuario IS NOT NULL THEN 1 "
                     + "ELSE 0 "
                     + "END Checked, "
                     + "di.dvs01_codigo Codigo , "
                     + "CAST(dp.dvs03_conferenciadata AS DATETIME) ConferenciaData, "
                     + "CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario, "
                     + "FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data , "
                     + "FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora , "
                     + "dp.aux10_id DocFId, "
                     + "ee.ent01_nome Funcionario , "
                     + "dp.dvs03_id ItemId , "
                     + "'DFE' TipoId , "
                     + "di.sis06_id TipoOperacao , "
                     + "di.sis06_id TransacaoId , "
                     + "ROUND (dp.dvs03_valor, 2) Valor , "
                     + "0 Venda "
                     + "FROM dvs01_informacoes di "
                     + "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id "
                     + "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid "
                     + $"WHERE di.fin05_id = {caixaid} "
                     + "AND dp.aux10_id = 'PDP' "
                     + "AND di.ent01_operadorid LIKE @operadorid "
                     + "AND dp.dvs03_removidocaixa = " + (showdeleted ? "1" : "0") + " ";
            // Newest sale id first, so payments of one sale stay next to each other.
            psql += "ORDER BY Id DESC";
            // Empty list instead of null when Query returns nothing.
            return Query<LancamentoPendenciaPagamento>(psql, new { operadorid })?.ToList() ?? new List<LancamentoPendenciaPagamento>();
        }

        /// <summary>
        /// Returns the PIX entries. With tipoCaixa "V" they come from sale payments, and with any
        /// other value from register launches linked through negotiation and account movement. Both
        /// branches fill the same LancamentoPix columns.
        /// </summary>
        public List<LancamentoPix> GetLancamentosPIX(long caixaid, string operadorid, string tipoCaixa = "V", bool showdeleted = false)
        {
            string psql;
            // Only an exact "V" chooses the sales query. A null or lowercase value falls to the
            // launch query.
            if (tipoCaixa == "V")
            {
                // Valor subtracts the absolute change, as in the DH sales branch. Autorizacao uses
                // the NSU when present, otherwise the authorization. Nome is built with +, so with
                // SQL Server's default NULL handling it comes out NULL when the LEFT JOINs find no
                // document or account.
                psql = $"SELECT "
                     + $"dp.dvs01_id Id , "
                     + $"di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa, "
                     + $"ISNULL((SELECT TOP (1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento , "
                     + $"dp.dvs03_id ItemId , "
                     + $"'DFE' TipoId , "
                     + $"1 AcaoCTXLevel , "
                     + $"CASE WHEN dp.dvs03_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL THEN 1 ELSE 0 END Checked , "
                     + $"FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data , "
                     + $"FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora , "
                     + $"dp.dvs03_conferenciadata ConferenciaData , "
                     + $"CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario , "
                     + $"fcc.fin07_codigo Conta , "
                     + $"dp.aux10_id DocFId , "
                     + $"ee.ent01_nome Funcionario , "
                     + $"ISNULL(fdfi.fin10_nsu,fdfi.fin10_autorizacao) Autorizacao , "
                     + $"' [Banco: ' + fcc.aux09_id + ' Ag.: ' + fcc.fin07_agencia + ' C.C.: ' + fcc.fin07_numeroconta + ']' Nome , "
                     + $"di.sis06_id TransacaoId , "
                     + $"(ROUND(dp.dvs03_valor, 2) - ABS(ROUND(dt.dvs06_totaltroco, 2))) Valor "
                     + $"FROM dvs01_informacoes di "
                     + $"INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid "
                     + $"INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id "
                     + $"INNER JOIN dvs06_totais dt ON dt.dvs01_id = di.dvs01_id "
                     + $"LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = dp.fin10_id "
                     + $"LEFT JOIN fin07_contascorrentes fcc ON fcc.fin07_id = fdfi.fin07_id "
                     + $"WHERE dp.aux10_id = 'PIX' "
                     + $"AND di.fin05_id = {caixaid} "
                     + "AND di.ent01_operadorid LIKE @operadorid "
                     + $"AND di.dvs01_situacao = -1 "
                     + $"AND dp.dvs03_removidocaixa = " + (showdeleted ? "1" : "0") + " ";
                // Ordered by the sale id column directly, since no UNION is involved.
                psql += "ORDER BY dp.dvs01_id DESC";
            }
            else
            {
                // Launch branch: the value comes from the PIX negotiation, and the account is
                // reached through the movement that shares the negotiation's document. All joins
                // are INNER, so launches missing any link are left out. showdeleted checks the
                // movement's fin09_removidocaixa flag here instead of a payment flag.
                psql = $"SELECT "
                     + "fcl.fin25_id Id, "
                     + "fn.fin19_id ItemId , "
                     + "'DFE' TipoId , "
                     + "1 AcaoCTXLevel , "
                     + "IIF(fcl.fin25_conferenciadata IS NOT NULL AND fcl.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked , "
                     + "FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data , "
                     + "FORMAT(fcl.fin25_data, 'HH:mm') Hora , "
                     + "fcl.fin25_conferenciadata ConferenciaData , "
                     + "fcl.seg02_conferenciausuario ConferenciaUsuario , "
                     + "fc.fin07_codigo Conta , "
                     + "fn.aux10_id DocFId , "
                     + "ee.ent01_nome Funcionario , "
                     + "ISNULL(fd.fin10_nsu, fd.fin10_autorizacao) Autorizacao , "
                     + "' [Banco: ' + fc.aux09_id + ' Ag.: ' + fc.fin07_agencia + ' C.C.: ' + fc.fin07_numeroconta + ']' Nome , "
                     + "fcl.sis06_id TransacaoId , "
                     + "ROUND(fn.fin19_valor, 2) Valor "
                     + "FROM dbo.[fin25_caixas-lancamentos] fcl "
                     + "INNER JOIN dbo.rel29_fin25xfin19 rf ON rf.fin25_id = fcl.fin25_id "
                     + "INNER JOIN dbo.fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id "
                     + "INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = fn.fin10_id "
                     + "INNER JOIN dbo.fin09_movimentacoescc fm ON fm.fin10_id = fd.fin10_id "
                     + "INNER JOIN dbo.fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id "
                     + "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid "
                     + $"WHERE fn.aux10_id = 'PIX' "
                     + $"AND fcl.fin05_id = {caixaid} "
                     + "AND fcl.ent01_operadorid LIKE @operadorid "
                     + "AND fm.fin09_removidocaixa = " + (showdeleted ? "1" : "0") + " ";
                // Newest launch first.
                psql += "ORDER BY fcl.fin25_id DESC;";
            }

            // Both branches bind only @operadorid.
            return Query<LancamentoPix>(psql, new { operadorid })?.ToList() ?? new List<LancamentoPix>();
        }

        /// <summary>
        /// Returns the sale payments with document PPG and, where found, the register where each
        /// was later paid. This link is made by matching a launch whose origin id is built from the
        /// sale.
        /// </summary>
        public List<LancamentoPendenciaPagamentoPaga> GetLancamentosPPG(long caixaid, string operadorid, bool showdeleted)
        {
            // The origin key is the transaction id, "|", the sale id, "-" and the payment id, for
            // example "…|10-3" for sale 10 and payment 3. CaixaPagtoInfo shows that register's
            // opening date and a two-digit shift: RIGHT('00' + '3', 2) gives "03" and '0012' gives
            // "12". It is empty when no launch matches.
            var psql = $"SELECT "
                   + "dp.dvs01_id Id , "
                   + "di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa, "
                   + "ISNULL((SELECT TOP (1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento , "
                   + "1 AcaoCTXLevel , "
                   + "di.fin05_id CaixaLancamentoId, "
                   + "IIF(fcP.fin05_id IS NOT NULL, CONCAT ('CAIXA: ', FORMAT (fcP.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fcP.fin05_turno AS VARCHAR(2)), 2)), '') CaixaPagtoInfo, "
                   + "CASE  "
                   + "   WHEN dp.dvs03_conferenciadata IS NOT NULL "
                   + "   AND dp.seg02_conferenciausuario IS NOT NULL THEN 1 "
                   + "ELSE 0 "
                   + "END Checked, "
                   + "di.dvs01_codigo Codigo , "
                   + "CAST(dp.dvs03_conferenciadata AS DATETIME) ConferenciaData, "
                   + "CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario, "
                   + "FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data , "
                   + "FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora , "
                   + "dp.aux10_id DocFId, "
                   + "ee.ent01_nome Funcionario , "
                   + "dp.dvs03_id ItemId , "
                   + "'DFE' TipoId , "
                   + "di.sis06_id TipoOperacao , "
                   + "di.sis06_id TransacaoId , "
                   + "ROUND (dp.dvs03_valor, 2) Valor , "
                   + "0 Venda "
                   + "FROM dvs01_informacoes di "
                   + "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id "
                   + "INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid "
                   + "LEFT JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin25_origemid = CONCAT (di.sis06_id, '|', dp.dvs01_id, '-', dp.dvs03_id) "
                   + "LEFT JOIN fin05_caixas fcP ON fcP.fin05_id = fcl.fin05_id "
                   + $"WHERE di.fin05_id = {caixaid} "
                   + "AND dp.aux10_id = 'PPG' "
                   + "AND di.ent01_operadorid LIKE @operadorid "
                   + "AND dp.dvs03_removidocaixa = " + (showdeleted ? "1" : "0") + " ";
            // Newest sale id first.
            psql += "ORDER BY Id DESC";
            // Empty list instead of null when Query returns nothing.
            return Query<LancamentoPendenciaPagamentoPaga>(psql, new { operadorid })?.ToList() ?? new List<LancamentoPendenciaPagamentoPaga>();
        }
    }
}
