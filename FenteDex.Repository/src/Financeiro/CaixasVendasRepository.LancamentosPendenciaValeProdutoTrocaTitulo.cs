/*
 * Lists the entries recorded in one cash session for review, one method per kind of entry, plus
 * the fuel nozzle readings of that session. Each method builds a SQL string in steps, sends it
 * through the base repository's Query<T> with an anonymous parameter object, and returns the rows
 * as a list of the matching proxy model. The session id is written into the SQL as a number, while
 * the operator id, and in some methods the entry type, travel as parameters. Optional filters are
 * appended to the open WHERE clause, and ORDER BY is always appended last. Several methods join
 * blocks with UNION ALL, so the columns of every block must line up by position.
 */
namespace FenteDex.Repository.Financeiro
{
    using FenteDex.BaseModels.Financeiro;
    using FenteDex.BaseModels.Financeiro.Proxy;
    using System.Collections.Generic;
    using System.Linq;

    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {

        #region Lancamentos

        /// <summary>
        /// Returns the 'PPR' cash entries of the session, each joined to the sale whose id is the
        /// third part of the entry's origin id, as taken by FN_GetOrigemPart. The operator id is
        /// used as a LIKE pattern against the sale's operator, so '%' matches every operator and an
        /// exact id matches one. Funcionario comes from the entry's own operator. Abastecimento is
        /// 1 when at least one fuel dispensing row points at the sale, otherwise 0. Checked is 1
        /// only when both the review date and the review user are filled.
        /// </summary>
        public List<LancamentoPendenciaPagamentoRecebida> GetLancamentosPPR(long caixaid, string operadorid, bool hidecheckedmov)
        {
            // The nested interpolation in the WHERE clause writes the session id as a literal:
            // caixaid 123 gives "fcl.fin05_id = 123 ". The trailing space on each fragment keeps
            // it apart from the next appended condition. The join to dvs01_informacoes casts the
            // extracted origin part to BIGINT, so an entry whose origin part is not numeric would
            // make the query fail.
            var sql = $@"SELECT
                            fcl.fin25_id																										Id
                            , 0                                                                                                                                                     AlteradoManutencaoCaixa
                            , ISNULL((SELECT TOP (1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0)                                                           Abastecimento       
                            , 1                                                                                                                                                     AcaoCTXLevel
                            , fcl.fin05_id																										CaixaLancamentoId
                            , CONCAT ('CAIXA: ', FORMAT (fc.fin05_datahoraabertura, 'dd/MM/yyyy'), ' - TURNO: ', RIGHT('00' + CAST(fc.fin05_turno AS VARCHAR(2)), 2))               CaixaOrigemInfo
                            , CASE 
		                        WHEN fcl.fin25_conferenciadata IS NOT NULL 
												AND fcl.seg02_conferenciausuario IS NOT NULL
						                        THEN 1
                                    ELSE 0 
                              END                                                                                                               Checked
                            , di.dvs01_codigo																									Codigo
                            , CAST(fcl.fin25_conferenciadata AS DATE)                                                                                                               ConferenciaData
                            , CAST(fcl.seg02_conferenciausuario AS VARCHAR(38))                                                                                                     ConferenciaUsuario
                            , FORMAT(fcl.fin25_data, 'dd/MM/yyyy')                                                                                                                  Data
                            , FORMAT(fcl.fin25_data, 'HH:mm')                                                                                                                       Hora
                            , fcl.aux10_id                                                                                                                                          DocFId
                            , ee.ent01_nome                                                                                                                                         Funcionario
                            , fcl.fin25_id                                                                                                                                          ItemId
                            , fcl.fin25_origemid                                                                                                                                    OrigemId
                            , fcl.tip10_id                                                                                                                                          TipoId
                            , di.sis06_id                                                                                                                                           TipoOperacao
                            , di.sis06_id                                                                                                                                           TransacaoId
                            , ROUND (fcl.fin25_valor, 2) 																														Valor
                    FROM [fin25_caixas-lancamentos] fcl
                    INNER JOIN ent01_entidades ee 
                            ON ee.ent01_id = fcl.ent01_operadorid
                    INNER JOIN dvs01_informacoes di
                            ON di.dvs01_id = CAST(dbo.FN_GetOrigemPart (fcl.fin25_origemid, 3) AS BIGINT)
                    INNER JOIN fin05_caixas fc
                            ON fc.fin05_id = di.fin05_id
                    WHERE {$"fcl.fin05_id = {caixaid} "}
                        AND fcl.tip10_id = 'PPR'
                        AND di.ent01_operadorid LIKE @operadorid ";

            // Leaves only rows with both review fields empty. A row with just one of the two
            // fields set reports Checked 0 but is still filtered out.
            if (hidecheckedmov)
            {
                sql += "AND fcl.fin25_conferenciadata IS NULL AND fcl.seg02_conferenciausuario IS NULL ";
            }

            // ORDER BY has to be the last piece appended; any condition added after it would
            // produce invalid SQL. It can sort by the alias Id, which is fin25_id.
            sql += "ORDER BY Id DESC";

            // A null result from Query becomes an empty list, so callers get a list and never
            // null.
            return Query<LancamentoPendenciaPagamentoRecebida>(sql, new { operadorid })?.ToList() ?? new List<LancamentoPendenciaPagamentoRecebida>();
        }

        /// <summary>
        /// Builds up to three UNION ALL blocks. The first holds sale payments (dvs03) of finished
        /// sales (dvs01_situacao = -1) whose document type is 'PRE' when tipolancamento is "PRE"
        /// and 'DEP' for any other value. The second holds manual cash entries of type
        /// tipolancamento together with their account movement. The third holds title entries and
        /// is added only when tipoCaixa is "T". showdeleted picks either removed or kept payments
        /// and movements; the two sets are never returned together. The first two blocks set TipoId
        /// to 'VCL' whatever tipolancamento is. Venda is 1 only for the sale payment rows.
        /// </summary>
        public List<LancamentoPrePagoVale> GetLancamentosPREouVCL(long caixaid, string operadorid, string tipolancamento, string tipoCaixa = "V", bool showdeleted = false)
        {
            // The payment's account is found in one of two ways. fc matches a 'PRE' account whose
            // code equals the document's conta. fc2 is reached through fm2 when conta starts with
            // 'PRE' and the rest parses as a movement id: 'PRE457' gives SUBSTRING from position
            // 4, which is '457', and so movement 457. TRY_CAST returns NULL for text that is not
            // numeric, so such rows simply find no fc2. ISNULL prefers fc. For SaldoDisponivel, a
            // NULL limit or balance on fc makes the sum NULL and falls back to fc2's sum.
            string sql = $@"SELECT dp.dvs01_id Id
                            , di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa
                            , ISNULL((SELECT TOP (1) 1 FROM cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento
                            , dp.dvs03_id ItemId
                            , 'VCL' TipoId
                            , 1 AcaoCTXLevel
                            , FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data
                            , FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora
                            , dp.aux10_id DocFId
                            , fm.fin09_id MovFId
                            , ROUND (dp.dvs03_valor, 2) Valor
                            , dp.dvs03_conferenciadata ConferenciaData
                            , CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario
                            , IIF(dp.dvs03_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked
                            , ee.ent01_nome Funcionario
                            , fdfi.fin10_id DocFinId
                            , ISNULL(fc.fin07_codigo, fc2.fin07_codigo) Codigo
                            , UPPER(ISNULL(fc.fin07_descricao, CONCAT(fc2.fin07_descricao, ' - ', fdfi.fin10_conta)))                                                                Descricao
                            , ISNULL(fc.fin07_saldoatual, fc2.fin07_saldoatual) SaldoAtual
                            , ISNULL(fc.fin07_limite, fc2.fin07_limite) Limite
                            , ISNULL(fc.fin07_limite + fc.fin07_saldoatual, fc2.fin07_limite + fc2.fin07_saldoatual)                                                                SaldoDisponivel
                            , di.sis06_id TransacaoId
                            , 1 Venda
                    FROM dvs01_informacoes di
                    INNER JOIN ent01_entidades ee 
                            ON ee.ent01_id = di.ent01_operadorid
                    INNER JOIN dvs03_pagamentos dp 
                            ON dp.dvs01_id = di.dvs01_id
                    LEFT JOIN fin10_documentofinanceiroinfo fdfi
                            ON fdfi.fin10_id = dp.fin10_id
                    LEFT JOIN fin07_contascorrentes fc
                            ON fc.fin07_codigo = fdfi.fin10_conta
                                AND fc.fin07_tipo = 'PRE'
                    LEFT JOIN fin09_movimentacoescc fm
                            ON fm.fin10_id = fdfi.fin10_id
                    LEFT JOIN fin09_movimentacoescc fm2
                            ON fdfi.fin10_conta LIKE 'PRE%'
                                AND fm2.fin09_id = TRY_CAST(SUBSTRING(fdfi.fin10_conta, 4, LEN(fdfi.fin10_conta)) AS BIGINT)
                    LEFT JOIN dbo.fin07_contascorrentes fc2 
                            ON fc2.fin07_id = fm2.fin07_id
                    WHERE dp.aux10_id = '{(tipolancamento == "PRE" ? "PRE" : "DEP")}' "
                    + $"AND di.fin05_id = {caixaid} "
                    + "AND di.ent01_operadorid LIKE @operadorid "
                    + "AND di.dvs01_situacao = -1 "
                    + $"AND dp.dvs03_removidocaixa = {(showdeleted ? "1" : "0")} ";

            //UNION ALL ========================================================
            sql += $@"UNION ALL SELECT
                            fcl.fin25_id Id
                            , 0 Abastecimento
                            , 0 AlteradoManutencaoCaixa
                            , fcl.fin25_id ItemId
                            , 'VCL' TipoId
                            , 1 AcaoCTXLevel
                            , FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data
                            , FORMAT(fcl.fin25_data, 'HH:mm') Hora
                            , fm.aux10_id DocFId
                            , fm.fin09_id MovFId
                            , ROUND (fcl.fin25_valor, 2) Valor
                            , CAST(fcl.fin25_conferenciadata AS DATETIME) ConferenciaData
                            , CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario
                            , IIF(fcl.fin25_conferenciadata IS NOT NULL AND fcl.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked
                            , ee.ent01_nome Funcionario
                            , 0 DocFinId
                            , fc.fin07_codigo Codigo
                            , UPPER (fc.fin07_descricao) Descricao
                            , fc.fin07_saldoatual SaldoAtual
                            , fc.fin07_limite Limite
                            , (fc.fin07_limite + fc.fin07_saldoatual) SaldoDisponivel
                            , fcl.sis06_id TransacaoId
                            , 0 Venda
                    FROM [fin25_caixas-lancamentos] fcl
                    INNER JOIN fin09_movimentacoescc fm
                            ON fm.fin25_id = fcl.fin25_id
                    INNER JOIN fin07_contascorrentes fc
                            ON fc.fin07_id = fm.fin07_id
                    INNER JOIN ent01_entidades ee 
                            ON ee.ent01_id = fcl.ent01_operadorid
                    WHERE {$"fcl.fin05_id = {caixaid} "}
                        AND fcl.ent01_operadorid LIKE @operadorid "
                        + "AND fcl.tip10_id = @tipolancamento "
                        + $"AND fm.fin09_removidocaixa = {(showdeleted ? "1" : "0")} ";

            // Appended while the second block's WHERE is still the last clause, so for "VCL" it
            // limits only the manual-entry movements to 'VAL' documents. Moving this step after
            // the title block would apply it to that block instead.
            if (tipolancamento == "VCL")
            {
                sql += "AND fm.aux10_id = 'VAL' ";
            }

            // Title rows appear only for the "T" cash type, so with the default "V" the result
            // holds payments and manual entries only. In this third block and in the second,
            // Abastecimento and AlteradoManutencaoCaixa are listed in the opposite order from the
            // first block. Column names come from the first SELECT, but both values are 0 here, so
            // the swap changes nothing. DISTINCT is there because each title entry joins to every
            // one of its negotiation rows.
            if (tipoCaixa == "T")
            {
                sql += $@"UNION ALL SELECT DISTINCT
                            ftl.fin04_id Id
                            , 0 Abastecimento
                            , 0 AlteradoManutencaoCaixa
                            , ftl.fin04_id ItemId
                            , 'TIT' TipoId
                            , 1 AcaoCTXLevel
                            , FORMAT(ftl.fin04_datamovimento, 'dd/MM/yyyy') Data
                            , FORMAT(ftl.fin04_datamovimento, 'HH:mm') Hora
                            , NULL DocFId
                            , NULL MovFId
                            , ftl.fin04_valor AS Valor
                            , CAST(ftl.fin04_dataconferencia AS DATETIME) ConferenciaData
                            , CAST(ftl.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario
                            , IIF(ftl.fin04_dataconferencia IS NOT NULL AND ftl.seg02_conferenciaid IS NOT NULL, 1, 0) Checked
                            , ee.ent01_nome Funcionario
                            , '' DocFinId
                            , ftl.sis06_id Codigo
                            , UPPER(tl.tip06_descricao) Descricao
                            , 0 SaldoAtual
                            , 0 Limite
                            , 0 SaldoDisponivel
                            , ftl.sis06_id TransacaoId
                            , 0 Venda
                    FROM fin04_tituloslancamentos ftl
                    INNER JOIN [fin16_tituloslancamentos-negociacao] ftn
                            ON ftn.fin04_id = ftl.fin04_id
                    INNER JOIN dbo.tip06_lancamentosfinanceiros tl
                            ON tl.tip06_id = ftl.tip06_id
                    INNER JOIN ent01_entidades ee
                            ON ee.ent01_id = ftl.ent01_operadorcaixaid
                    WHERE {$"ftl.fin05_id = {caixaid} "}
                        AND ftl.tip06_id IN ( 'CMP', 'BXT', 'BXP' )
                        AND ftl.fin04_estornado = 0
                        AND ftl.ent01_operadorcaixaid LIKE @operadorid ";

                // For "PRE", keeps only titles with a negotiation paid in 'PRE'. This is still
                // part of the title block's WHERE, so it has to come before the ORDER BY.
                if (tipolancamento == "PRE")
                    sql += "AND ftn.aux10_id = 'PRE' ";
            }

            // In a UNION, this ORDER BY sorts the combined result by the first block's Id alias,
            // so payment, entry and title ids are interleaved in one descending order.
            sql += "ORDER BY Id DESC; ";

            // tipolancamento is sent as a parameter for the second block. The first block has
            // already turned it into the literal 'PRE' or 'DEP'.
            return Query<LancamentoPrePagoVale>(sql, new { operadorid, tipolancamento })?.ToList() ?? new List<LancamentoPrePagoVale>();
        }

        /// <summary>
        /// Adds up the product lines of finished sales in the session for products whose group has
        /// tip04_id = 2. The rows are grouped by product, operator name, transaction, maintenance
        /// flag and sale date-time, so the same product sold at two different times gives two rows.
        /// Id carries the session id, not a line id. ValorUnitario is the sum of rounded unit
        /// prices divided by the row count: prices of 5.00 and 5.50 give 10.50 / 2 = 5.25.
        /// </summary>
        public List<LancamentoProduto> GetLancamentosProdutos(long caixaid, string operadorid, bool hidecheckedmov)
        {
            // The dn subquery nets the add-on and discount adjustments of each product line: 'D'
            // operations add and every other operation subtracts, so 3.00 'D' and 1.00 of another
            // kind give 2.00. ValorAD then adds freight and rounds to 2 places. Because dn is a
            // LEFT JOIN, lines with no adjustment contribute 0 through the ISNULL.
            var sql = $@"SELECT
                            di.fin05_id                                                               Id
                            , di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa
                            , dp.prd01_id                                                             ItemId
                            , 'PRD'                                                                   TipoId
                            , 1                                                                       AcaoCTXLevel
                            , dp.dvs02_produtocodigo                                                  Codigo
                            , UPPER(dp.dvs02_produtodescricao)                                        Descricao
                            , FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy')                        Data
                            , FORMAT(di.dvs01_datahoramovimento, 'HH:mm')                             Hora
                            , SUM(ROUND(dp.dvs02_quantidade, 2))                                      Quantidade
                            , (SUM(ROUND(dp.dvs02_valorunitario, 2)) / COUNT(di.dvs01_id))            ValorUnitario
                            , ROUND (SUM(dp.dvs02_valorfrete) + ISNULL (SUM (dn.dvs09_valor), 0), 2)            ValorAD
                            , SUM(dp.dvs02_totalliquido)                                              ValorTotal
                            , ee.ent01_nome                                                           Funcionario
                            , di.sis06_id                                                             TransacaoId
                    FROM dvs01_informacoes di
                    INNER JOIN ent01_entidades ee 
                            ON ee.ent01_id = di.ent01_operadorid
                    INNER JOIN dvs02_produtos dp 
                            ON dp.dvs01_id = di.dvs01_id
                       LEFT JOIN (SELECT n.dvs01_id, n.dvs02_id, SUM(n.dvs09_valor * IIF(n.dvs09_operacao = 'D', 1, -1)) dvs09_valor
                                    FROM dbo.dvs09_negociacoesad AS n
                                    GROUP BY n.dvs01_id, n.dvs02_id) AS dn 
                            ON dn.dvs01_id = dp.dvs01_id AND dn.dvs02_id = dp.dvs02_id
                    INNER JOIN prd01_produtos pp 
                            ON pp.prd01_id = dp.prd01_id
                    INNER JOIN prd03_grupos pg 
                            ON pg.prd03_id = pp.prd03_id
                    WHERE {$"di.fin05_id = {caixaid} "}
                        AND di.ent01_operadorid LIKE @operadorid "
                        + "AND di.dvs01_situacao = -1 "
                        + "AND pg.tip04_id = 2 ";

            // These two columns are written without a table prefix, so SQL Server matches them
            // against the joined tables. A new join that brings in a column with the same name
            // would make them ambiguous. This is a WHERE condition, so it has to be appended
            // before GROUP BY.
            if (hidecheckedmov)
            {
                sql += "AND dvs02_ConferenciaData IS NULL AND seg02_conferenciausuario IS NULL ";
            }

            // GROUP BY has to repeat every non-aggregated selected expression, including
            // UPPER(description) exactly as selected. The date-time is also grouped so that the
            // formatted Data and Hora columns stay valid.
            sql += @"GROUP BY di.fin05_id, dp.prd01_id, dp.dvs02_produtocodigo, UPPER (dp.dvs02_produtodescricao), ee.ent01_nome, di.sis06_id, di.dvs01_alteradomanutencaocaixa 
                        , di.dvs01_datahoramovimento
                            ORDER BY dp.dvs02_produtocodigo;";

            // A null result from Query becomes an empty list.
            return Query<LancamentoProduto>(sql, new { operadorid })?.ToList() ?? new List<LancamentoProduto>();
        }

        /// <summary>
        /// Lists change given back as prepaid credit ('PRE' change rows) in the session. Each
        /// change row's origin id is a current-account movement id, and that movement's account
        /// description is shown as Cliente. Ticket is 'PRE' followed by the movement id, so
        /// movement 457 gives 'PRE457'. This is the same form that GetLancamentosPREouVCL takes
        /// apart through its fm2 join. Valor is returned without rounding.
        /// </summary>
        public List<LancamentoTrocoCreditoPrePago> GetLancamentosTCP(long caixaid, string operadorid, bool hidecheckedmov = false)
        {
            var sql = $@"SELECT
                            dt.dvs01_id                                                     Id
                            , dt.dvs04_id                                                   ItemId
                            , 0                                                             AlteradoManutencaoCaixa 
                            , 0                                                             Abastecimento
                            , di.fin05_id                                                   CaixaId
                            , 'TCP'                                                         TipoId
                            , fc.fin07_descricao                                            Cliente
                            , CAST(dt.dvs04_conferenciadata AS DATETIME)                    ConferenciaData
                            , CAST(dt.seg02_conferenciausuario AS VARCHAR(38))              ConferenciaUsuario
                            , CASE
		                                WHEN dt.dvs04_conferenciadata IS NOT NULL
				                                AND dt.seg02_conferenciausuario IS NOT NULL
                                THEN 
				                                1
		                                ELSE
				                                0
                                END                                                         Checked
                            , FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy')              Data
                            , FORMAT(di.dvs01_datahoramovimento, 'HH:mm')                   Hora
                            , ee.ent01_nome                                                 Funcionario
			                , di.ent01_operadorid											OperadorId
                            , CONCAT('PRE', fm.fin09_id)                                    Ticket
                            , dt.dvs04_valor                                                Valor
                    FROM dbo.dvs01_informacoes AS di
                    INNER JOIN dbo.dvs04_trocos AS dt
                            ON dt.dvs01_id = di.dvs01_id
                    INNER JOIN dbo.fin09_movimentacoescc AS fm
                            ON fm.fin09_id = dt.dvs04_origemid
                    INNER JOIN dbo.fin07_contascorrentes AS fc
                            ON fc.fin07_id = fm.fin07_id
                    INNER JOIN dbo.ent01_entidades AS ee
                            ON ee.ent01_id = di.ent01_operadorid
                    WHERE {$"di.fin05_id = {caixaid} "}
                            AND dt.aux10_id = 'PRE'
                            AND di.ent01_operadorid LIKE @operadorid ";

            // Leaves only change rows that have neither a review date nor a review user.
            if (hidecheckedmov)
            {
                sql += "AND dt.dvs04_conferenciadata IS NULL AND dt.seg02_conferenciausuario IS NULL ";
            }

            // Sorts by movement id, newest first, rather than by the Id column.
            sql += "ORDER BY fm.fin09_id DESC";

            return Query<LancamentoTrocoCreditoPrePago>(sql, new { operadorid })?.ToList() ?? new List<LancamentoTrocoCreditoPrePago>();
        }

        /// <summary>
        /// Lists the cheque-exchange cash entries (sis06_id 'CXA-LNC', type 'TCQ'). Each is joined
        /// to the titles whose origin id equals the entry id written as text. Because this is an
        /// inner join, an entry with no such title is left out, and an entry with several titles
        /// appears once per title. Bank data and issuer data come from the title's financial
        /// document, which can be missing; the CASE expressions then return the fixed text.
        /// </summary>
        public List<LancamentoTrocaCheque> GetLancamentosTCQ(long caixaid, string operadorid, bool hidecheckedmov = false)
        {
            // DadosBancarios is built only when bank, agency and account are all present. Emitente
            // gives the masked CPF/CNPJ plus the name when both exist, otherwise whichever one
            // exists, and 'SEM INFO. CHEQUE' when neither does. TipoId is the literal 'DFE', and
            // DocFId holds the title's document id.
            var sql = $@"SELECT
                            fcl.fin25_id Id
                            , 0 AlteradoManutencaoCaixa
                            , 0 Abastecimento
                            , fcl.fin25_id ItemId
                            , 'DFE' TipoId
                            , 1 AcaoCTXLevel
                            , FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data
                            , FORMAT(fcl.fin25_data, 'HH:mm') Hora
                            , ft.fin10_id DocFId
                            , ROUND(fcl.fin25_valor, 2) Valor
                            , CAST(fcl.fin25_conferenciadata AS DATETIME) ConferenciaData
                            , CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario
                            , CASE
		                            WHEN fcl.fin25_conferenciadata IS NOT NULL
				                            AND fcl.seg02_conferenciausuario IS NOT NULL
			                            THEN 1
		                            ELSE 0
	                            END                                                                                                         Checked
                            , ee.ent01_nome Funcionario
                            , 0 DocFinId
                            , CASE
		                            WHEN fd.fin10_banco IS NOT NULL
				                            AND fd.fin10_agencia IS NOT NULL
				                            AND fd.fin10_conta IS NOT NULL
			                            THEN CONCAT('[BANCO: ', fd.fin10_banco, ', AG.: ', fd.fin10_agencia, ', C.C: ', fd.fin10_conta, ']')
		                            ELSE 'NÃO INFORMADOS' 
	                            END                                                                                                         DadosBancarios
                            , fd.fin10_numero NumeroCheque
                            , CASE
		                            WHEN fd.fin10_emitentenome IS NOT NULL
				                            AND fd.fin10_emitentecodigo IS NOT NULL
			                            THEN CONCAT(dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo), ' - ', fd.fin10_emitentenome)
		                            WHEN fd.fin10_emitentenome IS NOT NULL
				                            AND fd.fin10_emitentecodigo IS NULL
			                            THEN fd.fin10_emitentenome
		                            WHEN fd.fin10_emitentenome IS NULL
				                            AND fd.fin10_emitentecodigo IS NOT NULL
			                            THEN dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo)
		                            ELSE 'SEM INFO. CHEQUE'
	                            END                                                                                                         Emitente
                            , fd.fin10_datavencimento Vencimento
                            , fcl.sis06_id TransacaoId
                    FROM [fin25_caixas-lancamentos] fcl
                    INNER JOIN dbo.fin03_titulos ft
                            ON ft.fin03_origemid = CAST(fcl.fin25_id AS VARCHAR(11))
                    LEFT JOIN fin10_documentofinanceiroinfo fd
                            ON fd.fin10_id = ft.fin10_id
                    INNER JOIN ent01_entidades ee
                            ON ee.ent01_id = fcl.ent01_operadorid
                    WHERE {$"fcl.fin05_id = {caixaid} "}
                      AND fcl.sis06_id = 'CXA-LNC'
                      AND fcl.tip10_id = 'TCQ' "
                    + "AND fcl.ent01_operadorid LIKE @operadorid ";

            // Leaves only entries with both review fields empty.
            if (hidecheckedmov)
            {
                sql += "AND fcl.fin25_conferenciadata IS NULL AND fcl.seg02_conferenciausuario IS NULL ";
            }

            sql += "ORDER BY fcl.fin25_id DESC";

            // A null result from Query becomes an empty list.
            return Query<LancamentoTrocaCheque>(sql, new { operadorid })?.ToList() ?? new List<LancamentoTrocaCheque>();
        }

        /// <summary>
        /// Combines two blocks. The first holds title payments of the session (types CMP, BXP, BXT,
        /// not reversed) linked through rel17 to their titles. The second holds manual cash
        /// entries. tipolancamento both selects and labels the rows: TipoLancamento repeats it in
        /// every row. Its value "REC" picks receipt movements, and other values pick payment
        /// movements. Funcionario in the first block is the session's operator, while the operator
        /// filter applies to the title entry's cash operator.
        /// </summary>
        public List<LancamentoTituloTesouraria> GetLancamentosTitulosTesouraria(long caixaid, string operadorid,
            string tipolancamento, bool hidecheckedmov = false)
        {
            // The movement is found through its origin id, which is the title entry id followed by
            // '/' for "REC" or by '-' otherwise: entry 88 with "REC" matches '88/%'. The WHERE
            // test on fm.sis06_id drops rows that have no matching movement, even though fm is a
            // LEFT JOIN. The rel40 join lets 'PAG%' transactions map only to PAG and all other
            // transactions only to REC. Descricao adds the title number for 'BB' and 'CHQ'
            // documents, and otherwise the code of the sale taken from the first part of the
            // title's origin id.
            string sql = $@"SELECT
                                    tt.fin04_id                                                                         Id
                                    , 0                                                                                 Abastecimento
                                    , 0                                                                                 AlteradoManutencaoCaixa
                                    , tt.fin04_id                                                                       ItemId
                                    , 'TIT'                                                                             TipoId
                                    , @tipolancamento                                                                   TipoLancamento
                                    , 1                                                                                 AcaoCTXLevel
                                    , FORMAT(tt.fin04_datapagamento, 'dd/MM/yyyy')                                      Data
                                    , FORMAT(tt.fin04_datapagamento, 'HH:mm')                                           Hora
                                    , ft.aux10_id																		DocFId
                                    , fm.fin09_id																		MovFId
                                    , ROUND(tt.fin04_valor, 2)                                                          Valor
                                    , CAST(tt.fin04_dataconferencia AS DATETIME)                                        ConferenciaData
                                    , CAST(tt.seg02_conferenciaid AS VARCHAR(38))                                       ConferenciaUsuario
                                    , CASE
		                                WHEN tt.fin04_dataconferencia IS NOT NULL
				                                AND tt.seg02_conferenciaid IS NOT NULL
                                            THEN 1
		                                ELSE 0
                                      END                                                                               Checked
                                    , ee.ent01_nome                                                                     Funcionario
                                    , 0                                                                                 DocFinId
                                    , cc.fin07_codigo                                                                   Codigo
                                    , UPPER(CONCAT(cc.fin07_descricao, ' (', ad.aux10_descricao, ': ', IIF(ft.aux10_id IN ('BB', 'CHQ'), ft.fin03_numero, di.dvs01_codigo),')')) Descricao
                                    , fm.fin09_historico                                                                Historico
                                    , cc.fin07_saldoatual                                                               SaldoAtual
                                    , cc.fin07_limite                                                                   Limite
                                    , (cc.fin07_limite + cc.fin07_saldoatual)                                           SaldoDisponivel
                                    , ft.sis06_id																		TransacaoId
                                    , 0                                                                                 Venda
                            FROM fin04_tituloslancamentos AS tt
                            INNER JOIN rel17_fin03xfin04 AS r17 
                                    ON r17.fin04_id = tt.fin04_id
                            INNER JOIN fin03_titulos AS ft
                                    ON ft.fin03_id = r17.fin03_id
                            INNER JOIN aux10_documentosfinanceiros AS ad
                                    ON ad.aux10_id = ft.aux10_id
                            LEFT JOIN fin09_movimentacoescc AS fm
                                    ON fm.fin09_origemid LIKE CAST(tt.fin04_id AS VARCHAR(MAX)) + '{(tipolancamento == "REC" ? "/%" : "-%")}' 
                            LEFT JOIN fin07_contascorrentes AS cc
                                    ON cc.fin07_id = fm.fin07_id
                            INNER JOIN fin05_caixas AS fc
                                    ON fc.fin05_id = tt.fin05_id
                            INNER JOIN dbo.ent01_entidades AS ee
                                    ON ee.ent01_id = fc.ent01_operadorid
                            INNER JOIN tip06_lancamentosfinanceiros AS lf 
		                            ON lf.tip06_id = tt.tip06_id
                            INNER JOIN rel40_tip06xtip10 AS r40 
		                            ON r40.tip06_id = lf.tip06_id
		                            AND (
                                            (tt.sis06_id LIKE 'PAG%'
			                                AND r40.tip10_id = 'PAG'
			                                AND tt.tip06_id IN ( 'CMP', 'BXT', 'BXP' ) )
			                            OR (tt.sis06_id NOT LIKE 'PAG%'
			                                AND r40.tip10_id = 'REC'
			                                AND tt.tip06_id IN ( 'CMP', 'BXT', 'BXP' ) )
			                            OR (tt.tip06_id NOT IN ( 'CMP', 'BXT', 'BXP' ) )
		                            )
                            INNER JOIN tip10_lancamentoscaixa AS lc
		                            ON lc.tip10_id = r40.tip10_id
                            LEFT JOIN dbo.dvs01_informacoes AS di
                                    ON di.dvs01_id = CAST(dbo.FN_GetOrigemPart(ft.fin03_origemid,1) AS BIGINT)
                            WHERE {$"tt.fin05_id = {caixaid} "}
                                AND tt.ent01_operadorcaixaid LIKE @operadorid 
                                AND tt.tip06_id IN ('CMP', 'BXP', 'BXT') 
                                AND tt.fin04_estornado = 0 
                                AND r40.tip10_id = @tipolancamento 
		                        AND fm.sis06_id LIKE '{(tipolancamento == "REC" ? "REC-%" : "PAG-%")}' ";

            // This filter is appended before the UNION ALL text, so it reaches only the title
            // block. The entry block gets its own copy further down.
            if (hidecheckedmov)
            {
                sql += "AND tt.fin04_dataconferencia IS NULL AND tt.seg02_conferenciaid IS NULL ";
            }

            //UNION ALL ===============================================
            sql += $@"UNION ALL SELECT 
							fcl.fin25_id                                                                               Id
                            , 0 Abastecimento
							, 0 AlteradoManutencaoCaixa
                            , fcl.fin25_id                                                                             ItemId
                            , 'VCL'                                                                                    TipoId
                            , @tipolancamento                                                                          TipoLancamento
                            , 1                                                                                        AcaoCTXLevel
                            , FORMAT(fcl.fin25_data, 'dd/MM/yyyy')                                                     Data
                            , FORMAT(fcl.fin25_data, 'HH:mm')                                                          Hora
							, fm.aux10_id																			   DocFId
							, fm.fin09_id																			   MovFId
                            , ROUND(fcl.fin25_valor, 2)                                                                Valor
                            , CAST(fcl.fin25_conferenciadata AS DATETIME)                                              ConferenciaData
                            , CAST(fcl.seg02_conferenciausuario AS VARCHAR(38))                                        ConferenciaUsuario
                            , CASE
                                WHEN fcl.fin25_conferenciadata IS NOT NULL
                                        AND fcl.seg02_conferenciausuario IS NOT NULL
                                    THEN 1
                                ELSE
                                    0
                              END                                                                                      Checked
                            , ee.ent01_nome                                                                            Funcionario
                            , 0                                                                                        DocFinId
                            , fc.fin07_codigo                                                                          Codigo
                            , IIF(fc.fin07_descricao IS NULL, fcl.fin25_historico,UPPER(fc.fin07_descricao))			Descricao
                            , fm.fin09_historico                                                                       Historico
                            , fc.fin07_saldoatual                                                                      SaldoAtual
                            , fc.fin07_limite                                                                          Limite
                            , (fc.fin07_limite + fc.fin07_saldoatual)                                                  SaldoDisponivel
                            , fcl.sis06_id																			   TransacaoId
							, 0																						   Venda
                    FROM [fin25_caixas-lancamentos] fcl
                    LEFT JOIN fin09_movimentacoescc fm 
                            ON fm.fin25_id = fcl.fin25_id
                    LEFT JOIN fin07_contascorrentes fc 
                            ON fc.fin07_id = fm.fin07_id
                    INNER JOIN ent01_entidades ee 
                            ON ee.ent01_id = fcl.ent01_operadorid
                    INNER JOIN dbo.tip10_lancamentoscaixa tl
                            ON tl.tip10_id = fcl.tip10_id
					WHERE {$"fcl.fin05_id = {caixaid} "}
						AND fcl.ent01_operadorid LIKE @operadorid ";

            // Except for "REC", an entry is kept only when it has no movement or its movement type
            // equals the treasury action set for the entry type.
            if (tipolancamento != "REC")
            {
                sql += "AND (fm.fin09_id IS NULL OR fm.fin09_tipo = tl.tip10_acaotesouraria) ";
            }

            // "VCL" lists the session's entries of every type; any other value keeps only entries
            // of that type. Both blocks keep their fixed TipoId, 'TIT' or 'VCL'.
            if (tipolancamento != "VCL")
            {
                sql += "AND fcl.tip10_id = @tipolancamento ";
            }

            // Leaves only manual entries with both review fields empty.
            if (hidecheckedmov)
            {
                sql += "AND fcl.fin25_conferenciadata IS NULL AND fcl.seg02_conferenciausuario IS NULL ";
            }

            // Sorts the combined blocks by Id, so title-entry ids and cash-entry ids come out in
            // one descending sequence.
            sql += "ORDER BY Id DESC;";

            // Both parameters are used in the SQL: operadorid in the LIKE filters, and
            // tipolancamento in the selected column and the type filters.
            return Query<LancamentoTituloTesouraria>(sql, new { operadorid, tipolancamento })?.ToList() ?? new List<LancamentoTituloTesouraria>();
        }

        #endregion

        #region Aferições

        /// <summary>
        /// Reads the session's fuel nozzle readings from the View_List_CaixaLeiturasCmb view, one
        /// row per view row, sorted by nozzle number. Unlike the entry methods, there is no
        /// operator filter and no parameter object, because the only input is the session id
        /// written into the WHERE clause.
        /// </summary>
        public List<CaixaLeituraCombustivel> GetLeiturasCombustiveis(long caixaid)
        {
            var sql = $@"SELECT  
                            vlclc.Abertura
                            , vlclc.Alias
                            , vlclc.Afericao
                            , vlclc.Ajuste
                            , vlclc.BicoId
                            , vlclc.BicoNumero
                            , vlclc.Bomba
                            , vlclc.CaixaId
                            , vlclc.CodigoMonitor
                            , vlclc.CustoMedio
                            , vlclc.Fechamento
                            , vlclc.InsercaoAbastecimento
                            , vlclc.MonitorEndereco
                            , vlclc.MonitorId
                            , vlclc.OrigemRegistro
                            , vlclc.ProdutoId
                            , vlclc.Tanque
                            , vlclc.ValorTotal
                            , vlclc.VolumeId
                            , vlclc.VolumeVendido
                            , vlclc.VPL
                            , vlclc.Combustivel
                            FROM View_List_CaixaLeiturasCmb vlclc
                            WHERE {$"vlclc.CaixaId = {caixaid} "}
                            ORDER BY vlclc.BicoNumero";

            // Returns Query's result directly, without the empty-list fallback used by the other
            // methods.
            return Query<CaixaLeituraCombustivel>(sql).ToList();
        }

        #endregion
    }
}
