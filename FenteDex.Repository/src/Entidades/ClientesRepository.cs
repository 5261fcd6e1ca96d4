/*
 * Runs SQL against the entity, current-account, title and account-movement tables to serve client
 * grids, lookups, financial summaries and contact data. Each method builds a SQL string and hands
 * it to helpers inherited from EntidadeRepositoryBase (ToODataSource, Query, QueryFirstOrDefault,
 * JsonQuery), and both constructors fix the type code "CLI" for that base. Values are bound as
 * named parameters, or passed through EscapeLiteral when they are spliced into the text.
 * GetClienteDadosFinanceiros sums the same conditions that GetClienteMovimentosFinanceiros applies
 * row by row, so a summary total matches its detail list only while both sets of conditions are
 * kept identical. Some methods read JSON that SQL Server builds with FOR JSON and deserialize it
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.OData.Query;

using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Repository.Financeiro;

namespace FenteDex.Repository.Entidades
{
    /// <summary>
    /// Methods and functions for CAD entity
    /// </summary>
    public class ClientesRepository : EntidadeRepositoryBase<ClienteList>
    {
        /// <summary>
        /// Passes only the "CLI" type code to the base. A call with no arguments binds to this
        /// constructor rather than the optional-parameter one below, because C# prefers the
        /// candidate that needs no default values.
        /// </summary>
        public ClientesRepository() : base("CLI")
        {
        }

        /// <param name="modelcontext">Parameter model context to contruct the object passing base class</param>
        public ClientesRepository(ModelDb modelcontext = null) : base("CLI", modelcontext)
        {
        }

        /// <summary>
        /// List entity for OData and Grid
        /// </summary>
        /// <param name="options">ODataQueryOptions params</param>
        /// <param name="empresaid">Parameter "empresaid"</param>
        /// <param name="auxiliar">Parameter to be inserted like console in the WHERE statement (Default: None)</param>
        /// <param name="empresaAtivaId">EmpresaId for granular permissions</param>
        /// <returns>FenteDex.Library.BaseObject.ODataSource<ClienteList> model</returns>
        public override ODataSource<ClienteList> ODataList(ODataQueryOptions<ClienteList> options, string empresaid, string auxiliar, string empresaAtivaId)
        {
            // SaldoDisponivel is the limit minus the absolute current balance, e.g. limit 1000 and
            // saldoatual -300 give 1000 - 300 = 700; a client with no 'CLI' account row gets NULL,
            // which ISNULL turns into 0. ExcecaoAtivada falls back to 1 when no rel36 row exists
            // for the given empresaAtivaId. Every interpolated value goes through EscapeLiteral so
            // embedded quotes are doubled.
            var sql =
                $"SELECT vle.Id, vle.Codigo, vle.DataExclusao, vle.Matricula, vle.Nome, vle.NomeFantasia, vle.Cidade, vle.UF, vle.Desativado, vle.ClienteEspecial, " +
                $"ISNULL((fc.fin07_limite - ABS(fc.fin07_saldoatual)), 0) SaldoDisponivel , ISNULL (re36.rel36_ativo, 1) AS ExcecaoAtivada " +
                $"FROM View_List_Entidades vle " +
                $"LEFT JOIN fin07_contascorrentes fc ON fc.ent01_id = vle.Id AND fc.fin07_tipo = 'CLI' " +
                // Reading the restriction from the relationships if the 'empresaAtivaId' was sent
                $"LEFT JOIN rel36_ent01xexcecoesrelacionamentos re36 ON re36.ent01_id = vle.Id AND re36.ent01_empresaid = '{EscapeLiteral(empresaAtivaId)}' " +
                $"WHERE vle.TipoId = '{EscapeLiteral(_typeId)}' AND vle.ParentId = '{EscapeLiteral(empresaid)}' ";

            // auxiliar is appended verbatim after "AND ", so it must be a complete SQL predicate
            // over the vle/fc/re36 aliases.
            if (!string.IsNullOrEmpty(auxiliar))
                sql += "AND " + auxiliar;

            // ORDER BY is added last so it always follows any auxiliar condition.
            sql += " ORDER BY vle.Nome";

            // The finished SQL and the OData options are handed together to the base helper.
            return ToODataSource<ClienteList>(sql, options);
        }

        /// <summary>
        /// Função que busca os dados básicos do cliente filtrando pelo cartão de identificação
        /// </summary>
        /// <param name="empresaid">EmpresaId filter</param>
        /// <param name="cartaoid">Cartão de identificação filter</param>
        /// <returns>Guid? Return the cliente id</returns>
        public Guid? GetClienteIdByIdentfid(Guid empresaid, string cartaoid)
        {
            var sql =
                "SELECT " +
                    "ee.ent01_id " +
                "FROM dbo.ent01_entidades ee " +
                    "INNER JOIN dbo.prd13_valorespersonalizados pv ON pv.ent01_id = ee.ent01_id " +
                    "INNER JOIN dbo.rel25_cmb03xprd13 rc ON rc.prd13_id = pv.prd13_id " +
                "WHERE " +
                    "pv.ent01_id = @EmpresaId " +
                    "AND rc.cmb03_id = @CartaoId ";

            // A null cartaoid is bound as an empty string. The nullable Guid lets a lookup with no
            // matching row come back as null.
            return QueryFirstOrDefault<Guid?>(sql, new { EmpresaId = empresaid, CartaoId = cartaoid ?? "" });
        }

        /// <summary>
        /// Get client main data
        /// </summary>
        /// <param name="id">Client identification</param>
        /// <returns></returns>
        public ClienteDadosFinanceiros GetClienteDadosFinanceiros(string id)
        {
            // The single EntidadeId value is reused in three places: both aggregate subqueries and
            // the outer WHERE.
            var parms = new { EntidadeId = id };

            // Returns one row per client. The INNER JOIN to rel01 with 'CLI' yields no row for
            // entities without a client relation. OUTER APPLY picks the latest movement date. The
            // two aggregate subqueries are pre-filtered on @EntidadeId. Within each SUM/COUNT pair
            // the CASE conditions are identical, so the amount and the count cover the same rows,
            // and COUNT skips the NULLs produced by rows that do not match. ISNULL turns a missing
            // aggregate into 0. Titles without a fin10 row are left out by the inner join.
            var query = QueryFirstOrDefault<ClienteDadosFinanceiros>(@"
                    SELECT 
                          en.ent01_id                               AS Id
                        , r01.rel01_bloqueado                       AS Bloqueado
                        , en.ent01_matricula                        AS Codigo
                        , r01.fin07_controleid                      AS ContaId
                        , dbo.FN_MaskCpfCnpj(en.ent01_codigo)       AS CpfCnpj
                        , UPPER(en.ent01_nome)                      AS Nome
                        , ult_mov.DataUltimoMovimento
                        , cc.fin07_limite                           AS Limite

                        -- Boletos: Resultados Agregados
                        , ISNULL(tt_agg.BoletosEmAberto, 0)         AS BoletosEmAberto
                        , ISNULL(tt_agg.QtdBoletosEmAberto, 0)      AS QtdBoletosEmAberto
            
                        -- Cheques: Resultados Agregados
                        , ISNULL(tt_agg.ChequesDevolvidos, 0)       AS ChequesDevolvidos
                        , ISNULL(tt_agg.QtdChequesDevolvidos, 0)    AS QtdChequesDevolvidos
                        , ISNULL(tt_agg.ChequesDevolvidosPagos, 0)  AS ChequesDevolvidosPagos
                        , ISNULL(tt_agg.QtdChequesDevolvidosPagos, 0) AS QtdChequesDevolvidosPagos
                        , ISNULL(tt_agg.ChequesEmAberto, 0)         AS ChequesEmAberto
                        , ISNULL(tt_agg.QtdChequesEmAberto, 0)      AS QtdChequesEmAberto
                        , ISNULL(tt_agg.ChequesCompensados, 0)      AS ChequesCompensados
                        , ISNULL(tt_agg.QtdChequesCompensados, 0)   AS QtdChequesCompensados
                        , ISNULL(tt_agg.FaturasEmAberto, 0)         AS FaturasEmAberto
                        , ISNULL(tt_agg.QtdFaturasEmAberto, 0)      AS QtdFaturasEmAberto
            
                        -- Movimentações: Resultados Agregados
                        , ISNULL(mc_agg.Requisicoes, 0)             AS Requisicoes
                        , ISNULL(mc_agg.QtdRequisicoes, 0)         AS QtdRequisicoes
                        -- Movimentações: Resultados Agregados
                        , ISNULL(mc_agg.ValesCliente, 0)            AS ValesCliente
                        , ISNULL(mc_agg.QtdValesCliente, 0)         AS QtdValesCliente
                        -- CORREÇÃO: Adicionado ValesFrete que faltava na query original
                        , ISNULL(mc_agg.ValesFrete, 0)              AS ValesFrete
                        , ISNULL(mc_agg.QtdValesFrete, 0)           AS QtdValesFrete
            
                    FROM dbo.ent01_entidades en
                    INNER JOIN dbo.rel01_ent01xtip01 r01 ON r01.ent01_id = en.ent01_id AND r01.tip01_id = 'CLI'
                    LEFT JOIN dbo.fin07_contascorrentes cc ON cc.fin07_id = r01.fin07_controleid
                    
                    -- Subquery: Movimento Mais Recente
                    OUTER APPLY (
                        SELECT TOP (1) mc.fin09_data AS DataUltimoMovimento
                        FROM dbo.fin09_movimentacoescc mc
                        WHERE mc.fin07_id = cc.fin07_id
                        ORDER BY mc.fin09_data DESC
                    ) AS ult_mov
            
                    -- Subquery: Agregação de Títulos (Cheques/Faturas)
                    LEFT JOIN (
                        SELECT 
                            tt.ent01_entidadeid

                            -- Boletos em Aberto
                            , SUM(CASE WHEN tt.aux10_id = 'BB' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL THEN tt.fin03_valor ELSE 0 END) AS BoletosEmAberto
                            , COUNT(CASE WHEN tt.aux10_id = 'BB' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL THEN 1 ELSE NULL END) AS QtdBoletosEmAberto
                            
                            -- Cheques Devolvidos
                            , SUM(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'D' AND tt.fin03_datadevolvido IS NOT NULL AND tt.fin03_datapagamento IS NULL THEN tt.fin03_valor ELSE 0 END) AS ChequesDevolvidos
                            , COUNT(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'D' AND tt.fin03_datadevolvido IS NOT NULL AND tt.fin03_datapagamento IS NULL THEN 1 ELSE NULL END) AS QtdChequesDevolvidos
            
                            -- Cheques Devolvidos Pagos
                            , SUM(CASE WHEN tt.aux10_id = 'CHQ' AND fd.aux18_id IS NOT NULL AND tt.fin03_situacao = 'Q' AND tt.fin03_datadevolvido IS NOT NULL AND tt.fin03_datapagamento IS NOT NULL THEN tt.fin03_valor ELSE 0 END) AS ChequesDevolvidosPagos
                            , COUNT(CASE WHEN tt.aux10_id = 'CHQ' AND fd.aux18_id IS NOT NULL AND tt.fin03_situacao = 'Q' AND tt.fin03_datadevolvido IS NOT NULL AND tt.fin03_datapagamento IS NOT NULL THEN 1 ELSE NULL END) AS QtdChequesDevolvidosPagos
            
                            -- Cheques Em Aberto
                            , SUM(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'A' AND fd.aux18_id IS NULL AND tt.fin03_datapagamento IS NULL THEN tt.fin03_valor ELSE 0 END) AS ChequesEmAberto
                            , COUNT(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'A' AND fd.aux18_id IS NULL AND tt.fin03_datapagamento IS NULL THEN 1 ELSE NULL END) AS QtdChequesEmAberto
            
                            -- Cheques Compensados
                            , SUM(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'Q' AND fd.aux18_id IS NULL AND tt.fin03_datapagamento IS NOT NULL THEN tt.fin03_valor ELSE 0 END) AS ChequesCompensados
                            , COUNT(CASE WHEN tt.aux10_id = 'CHQ' AND tt.fin03_situacao = 'Q' AND fd.aux18_id IS NULL AND tt.fin03_datapagamento IS NOT NULL THEN 1 ELSE NULL END) AS QtdChequesCompensados
            
                            -- Faturas em Aberto
                            , SUM(CASE WHEN tt.aux10_id = 'FAT' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL THEN tt.fin03_valor ELSE 0 END) AS FaturasEmAberto
                            , COUNT(CASE WHEN tt.aux10_id = 'FAT' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL THEN 1 ELSE NULL END) AS QtdFaturasEmAberto
            
                        FROM dbo.fin03_titulos tt
                        INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = tt.fin10_id
                        WHERE tt.ent01_entidadeid = @EntidadeId -- Filtro interno para performance da subquery
                        GROUP BY tt.ent01_entidadeid
                    ) AS tt_agg ON tt_agg.ent01_entidadeid = en.ent01_id
            
                    -- Subquery: Agregação de Movimentações (Vales)
                    LEFT JOIN (
                        SELECT 
                            r01.ent01_id

                            -- Requisições em Aberto (CC)
                            , SUM(CASE WHEN mc.aux10_id = 'CC' AND mc.fin09_datacompensacao IS NULL AND mc.fin09_fatura IS NULL THEN mc.fin09_valor ELSE 0 END) AS Requisicoes
                            , COUNT(CASE WHEN mc.aux10_id = 'CC' AND mc.fin09_datacompensacao IS NULL AND mc.fin09_fatura IS NULL THEN 1 ELSE NULL END) AS QtdRequisicoes

                            -- Vales Cliente (VAL)
                            , SUM(CASE WHEN mc.aux10_id = 'VAL' AND mc.fin09_datacompensacao IS NULL THEN mc.fin09_valor ELSE 0 END) AS ValesCliente
                            , COUNT(CASE WHEN mc.aux10_id = 'VAL' AND mc.fin09_datacompensacao IS NULL THEN 1 ELSE NULL END) AS QtdValesCliente
                            
                            -- CORREÇÃO: Vales Frete (VFR) - Adicionado lógica para capturar VFR
                            , SUM(CASE WHEN mc.aux10_id = 'VFR' AND mc.fin09_datacompensacao IS NULL THEN mc.fin09_valor ELSE 0 END) AS ValesFrete
                            , COUNT(CASE WHEN mc.aux10_id = 'VFR' AND mc.fin09_datacompensacao IS NULL THEN 1 ELSE NULL END) AS QtdValesFrete
            
                        FROM dbo.rel01_ent01xtip01 r01
                        INNER JOIN dbo.fin07_contascorrentes cc ON cc.fin07_id = r01.fin07_controleid
                        INNER JOIN dbo.fin09_movimentacoescc mc ON mc.fin07_id = cc.fin07_id
                        WHERE r01.ent01_id = @EntidadeId 
                          AND r01.tip01_id = 'CLI'
                        GROUP BY r01.ent01_id
                    ) AS mc_agg ON mc_agg.ent01_id = en.ent01_id
            
                    WHERE en.ent01_id = @EntidadeId;
                ", parms);

            // No row means the entity does not exist or has no 'CLI' relation, so the credit
            // lookup is skipped.
            if (query == null) return null;

            // Obtem o saldo 'A' adicionar para prazo (Cliente)
            using (ContasCorrentesRepository ccRepo = new ContasCorrentesRepository(ModelContext))
            {
                // The account repository shares this repository's ModelContext and is disposed by
                // the using block once Credito is read for the ContaId returned above.
                query.Credito = ccRepo.GetCreditoConta(query.ContaId);
            }

            // Calcula saldo
            query.Saldo = query.Limite +
                query.Credito -
                (query.BoletosEmAberto +
                 query.ChequesDevolvidos +
                 query.ChequesEmAberto +
                 query.FaturasEmAberto +
                 query.Requisicoes +
                 query.ValesCliente +
                 query.ValesFrete);

            // Saldo was computed above as limit plus credit minus every open amount, e.g. Limite
            // 1000 + Credito 200 - (BoletosEmAberto 150 + ChequesDevolvidos 50 + FaturasEmAberto
            // 100 + Requisicoes 80 + the other totals at 0) = 820.
            return query;
        }

        /// <summary>
        /// Returns the detail rows behind one total of GetClienteDadosFinanceiros. "CC", "VAL" and
        /// "VFR" read account movements (fin09); "BB", "FAT" and the four "CHQ-" codes read titles
        /// (fin03). Any other value, including null, reaches the switch default and throws before a
        /// query runs.
        /// </summary>
        public IEnumerable<MovimentosCliente> GetClienteMovimentosFinanceiros(string id, string tipoMovimento)
        {
            // TipoMovimento is referenced only by the movement branch, where it is matched
            // directly against mc.aux10_id.
            var parms = new { EntidadeId = id, TipoMovimento = tipoMovimento };
            // A base SELECT is appended first and the type-specific filter afterwards, so the
            // filters must stay valid continuations of its WHERE clause.
            var query = new System.Text.StringBuilder();

            // These three codes are used as aux10_id values of fin09 movements, so the same SELECT
            // serves all of them.
            if ((tipoMovimento == "CC") || (tipoMovimento == "VAL") || (tipoMovimento == "VFR"))
            {
                // Condição financeira 'CC'
                query.Append(@"
                        SELECT 
                              mc.fin09_id              AS Id
                            , mc.fin09_data            AS DataMovimento
                            , fd.fin10_datavencimento  AS DataVencimento
                            , mc.fin09_origemid        AS Numero
                            , mc.fin09_valor           AS Valor
                        FROM 
                            dbo.rel01_ent01xtip01 r01
                            INNER JOIN dbo.fin07_contascorrentes cc ON cc.fin07_id = r01.fin07_controleid
                            INNER JOIN dbo.fin09_movimentacoescc mc ON mc.fin07_id = cc.fin07_id
                            INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = mc.fin10_id
                        WHERE 
                            r01.ent01_id = @EntidadeId
                            AND r01.tip01_id = 'CLI'
                            AND mc.aux10_id = @TipoMovimento
                    ");

                // "CC" also requires fin09_fatura IS NULL, matching the Requisicoes aggregate.
                // "VAL" and "VFR" only require no compensation date, matching ValesCliente and
                // ValesFrete.
                if (tipoMovimento == "CC")
                {
                    query.Append(" AND mc.fin09_datacompensacao IS NULL AND mc.fin09_fatura IS NULL ");
                }
                else
                {
                    query.Append(" AND mc.fin09_datacompensacao IS NULL ");
                }
            }
            else
            {
                // Condição financeira 'BB' / 'FAT' / 'CHQ...'
                query.Append(@"
                        SELECT 
                              tt.fin03_id            AS Id
                            , fd.fin10_agencia       AS Agencia
                            , fd.fin10_banco         AS Banco
                            , tt.fin03_numero        AS Cheque
                            , fd.fin10_conta         AS Conta
                            , tt.fin03_datalancamento AS DataMovimento
                            , tt.fin03_datavencimento AS DataVencimento
                            , DATEDIFF(DAY, CAST(tt.fin03_datavencimento AS DATE), CAST(GETDATE() AS DATE)) AS DiasAtraso
                            , tt.fin03_numero        AS Numero
                            , tt.fin03_valor         AS Valor
                        FROM 
                            dbo.fin03_titulos tt
                            INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = tt.fin10_id
                        WHERE 
                            tt.ent01_entidadeid = @EntidadeId 
                    ");

                // Each case repeats the CASE condition of the matching aggregate. DiasAtraso casts
                // both sides to DATE, so the time of day is ignored: a title due on the 10th, read
                // on the 15th, gives 5, and a due date still in the future gives a negative
                // number.
                switch (tipoMovimento)
                {
                    // Same filter as BoletosEmAberto.
                    case "BB":
                        query.Append(" AND tt.aux10_id = 'BB' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL ");
                        break;
                    // Same filter as FaturasEmAberto.
                    case "FAT":
                        query.Append(" AND tt.aux10_id = 'FAT' AND tt.fin03_situacao = 'A' AND tt.fin03_datapagamento IS NULL ");
                        break;
                    // Same filter as ChequesEmAberto; fd.aux18_id must be null.
                    case "CHQ-A": // Em Aberto
                        query.Append(@" 
                            AND tt.aux10_id = 'CHQ' 
                            AND tt.fin03_situacao = 'A' 
                            AND fd.aux18_id IS NULL 
                            AND tt.fin03_datapagamento IS NULL 
                        ");
                        break;
                    // Same filter as ChequesCompensados. It shares situacao 'Q' with "CHQ-P" and
                    // differs from it because fd.aux18_id must be null here.
                    case "CHQ-C": // Compensados
                        query.Append(@" 
                            AND tt.aux10_id = 'CHQ' 
                            AND tt.fin03_situacao = 'Q' 
                            AND fd.aux18_id IS NULL 
                            AND tt.fin03_datapagamento IS NOT NULL 
                        ");
                        break;
                    // Same filter as ChequesDevolvidos. Like that aggregate, it does not test
                    // fd.aux18_id.
                    case "CHQ-D": // Devolvidos
                        query.Append(@" 
                            AND tt.aux10_id = 'CHQ' 
                            AND tt.fin03_situacao = 'D' 
                            AND tt.fin03_datadevolvido IS NOT NULL 
                            AND tt.fin03_datapagamento IS NULL 
                        ");
                        break;
                    // Same filter as ChequesDevolvidosPagos: situacao 'Q' with a non-null aux18_id
                    // and both the return and payment dates set.
                    case "CHQ-P": // Devolvidos Pagos
                        query.Append(@" 
                            AND tt.aux10_id = 'CHQ' 
                            AND fd.aux18_id IS NOT NULL 
                            AND tt.fin03_situacao = 'Q' 
                            AND tt.fin03_datadevolvido IS NOT NULL 
                            AND tt.fin03_datapagamento IS NOT NULL 
                        ");
                        break;
                    default:
                        // A C# string switch compares ordinally, so lower-case codes such as
                        // "chq-a" also end up here.
                        throw new ArgumentException($"Tipo de movimento '{tipoMovimento}' não implementado ou inválido.");
                }
            }

            // Both branches alias their columns to MovimentosCliente property names so one mapping
            // serves every type.
            return Query<MovimentosCliente>(query.ToString(), parms);
        }

        /// <summary>
        /// Função para obter a lista de codigos/CPF de cliente para validação da conciliação online
        /// </summary>
        /// <param name="idEmpresa">Id da empresa para obter os produtos relacionado ao cliente</param>
        /// <param name="idCliente">Id do cliente</param>
        /// <returns></returns>
        public IEnumerable<ClienteList> GetClienteList(string idEmpresa, string idCliente)
        {
            // The inner joins keep only clients that have a 'CLI' account with a parameter row and
            // a 'CLI' relation under the given company.
            var sql = "SELECT " +
                            "a.ent01_matricula AS Matricula, " +
                            "a.ent01_nome AS Nome, " +
                            "a.ent01_nomeFantasia AS NomeFantasia, " +
                            "a.ent01_codigo AS Codigo, " +
                            "c.fin07_limite AS Limite, " +
                            "a.ent01_clienteespecial AS ClienteEspecial, " +
                            "d.fin12_permiterequisicao AS Requisicao, " +
                            "d.fin12_permitecheque AS Cheque " +
                        "FROM " +
                            "ent01_entidades a " +
                        "INNER JOIN fin07_contascorrentes c ON a.ent01_id = c.ent01_id " +
                        "INNER JOIN [fin12_contascorrentes-parametros] d ON c.fin07_id = d.fin07_id " +
                        "INNER JOIN rel01_ent01xtip01 r ON r.ent01_id = a.ent01_id AND r.tip01_id = 'CLI' AND r.ent01_parentid = @IdEmpresa " +
                        "WHERE " +
                            "c.fin07_tipo = 'CLI' ";

            // A null, empty or whitespace idCliente lists every client of the company; otherwise
            // the list is narrowed to that one entity.
            if (!string.IsNullOrWhiteSpace(idCliente))
                sql += "AND a.ent01_id = @IdCliente ";

            sql += "ORDER BY a.ent01_nome ASC";

            // IdCliente is always bound, even when the SQL does not reference it.
            return Query<ClienteList>(sql, new { IdEmpresa = idEmpresa, IdCliente = idCliente });
        }

        /// <param name="identificador">Identificador do endereço filter</param>
        /// <returns>IEnumerable<Endereco>Return all delivery addresses</returns>
        public IEnumerable<Endereco> GetDeliveryAddresses(string identificador)
        {
            // Matches every address whose identificador contains the given text. A null
            // identificador is bound as "", which gives LIKE '%%' and matches every non-null
            // identificador. FOR JSON PATH makes SQL Server return the result as JSON text.
            var sql = Endereco.GetSqlQuery(false) +
                @" WHERE ce.cad02_identificador LIKE '%' + @Identificador + '%' FOR JSON PATH;";

            // SQL Server can split long FOR JSON output across several rows, so the rows are read
            // as strings and joined back together before they are parsed.
            var ss = Query<string>(sql, new { Identificador = identificador ?? "" });

            // The joined fragments are parsed only when at least one row came back; otherwise an
            // empty sequence is returned.
            if (ss.Any())
                return Json.Deserializejson<IEnumerable<Endereco>>(string.Join("", ss));

            return Enumerable.Empty<Endereco>();
        }

        /// <summary>
        /// List entity for OData and Grid
        /// </summary>
        /// <param name="options">ODataQueryOptions params</param>
        /// <param name="parentid">Parameter cliente id</param>
        /// <param name="auxiliar">Parameter to be inserted like console in the WHERE statement (Default: None)</param>
        /// <returns>FenteDex.Library.BaseObject.ODataSource<DependenteList> model</returns>
        public ODataSource<DependenteList> DependentesODataList(ODataQueryOptions<DependenteList> options, string parentid, string auxiliar)
        {
            // MatriculaView joins the two registrations, e.g. "123" and "4" give "123-4". Carro
            // joins the vehicle parts and skips blank ones: "Fiat", "Uno", "Branco" give "Fiat -
            // Uno Branco", and a blank model gives "Fiat Branco".
            var sql = "SELECT ed.ent01_id AS Id " +
                        ",ed.ent05_id AS DependenteId " +
                        ",dbo.FN_MaskCpfCnpj(ed.ent05_cpfcnpj) AS Codigo " +
                        ",ed.ent05_matricula AS Matricula " +
                        ",CONCAT(en.ent01_matricula, '-', ed.ent05_matricula) AS MatriculaView " +
                        ",ed.ent05_nome AS Nome " +
                        ",(IIF(ISNULL(ed.ent05_veiculomarca,'') = '', '', ed.ent05_veiculomarca) + IIF(ISNULL(ed.ent05_veiculomodelo,'') = '', '', ' - ' + ed.ent05_veiculomodelo) + IIF(ISNULL(ed.ent05_veiculocor,'') = '', '', ' ' + ed.ent05_veiculocor) ) AS Carro " +
                        ",ed.ent05_veiculoplaca AS Placa " +
                      "FROM dbo.ent05_dependentes ed " +
                      "INNER JOIN dbo.ent01_entidades en ON en.ent01_id = ed.ent01_id ";

            // parentid is spliced in as a literal after its quotes are doubled.
            if (!string.IsNullOrEmpty(parentid))
                sql += "WHERE ed.ent01_id = '" + EscapeLiteral(parentid) + "' ";

            // auxiliar is joined with AND, so it relies on the WHERE added above for a non-empty
            // parentid.
            if (!string.IsNullOrEmpty(auxiliar))
                sql += "AND " + auxiliar;

            return ToODataSource<DependenteList>(sql, options);
        }

        /// <param name="id">Entity id filter</param>
        /// <returns>Return the complete entity data</returns>
        public Nominal GetNominalData(Guid id)
        {
            // Email and phone come from LEFT JOINs on their principal flags and are NULL when
            // absent. JSON_QUERY embeds the principal address as a JSON object instead of an
            // escaped string. The Guid is formatted straight into the text in its default
            // hyphenated form.
            var sql = "SELECT ee.ent01_codigo Codigo " +
                            ", ce.cad04_endereco Email " +
                            ", JSON_QUERY((" + Endereco.GetSqlQueryToEnderecoNominal() +
                            " WHERE ce.cad02_principal = 1 AND ce.ent01_id = ee.ent01_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco " +
                            ", ee.ent01_id EntidadeId " +
                            ", ee.ent01_nome Nome " +
                            ", ct.cad03_numero Telefone " +
                        "FROM ent01_entidades ee " +
                        "LEFT JOIN cad04_emails ce ON ce.ent01_id = ee.ent01_id AND ce.cad04_principal = 1 " +
                        "LEFT JOIN cad03_telefones ct ON ct.ent01_id = ee.ent01_id AND ct.cad03_principal = 1 " +
                        $"WHERE ee.ent01_id = '{id}' " +
                        "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // The whole object comes back as a single JSON document because of
            // WITHOUT_ARRAY_WRAPPER.
            return JsonQuery<Nominal>(sql);
        }

        /// <param name="id">Entity id filter</param>
        /// <returns>Return the complete entity data</returns>
        public Nominal GetNominalDataById(string id)
        {
            // Filters the shared Nominal query on en.ent10_id rather than on the entity id used by
            // GetNominalData.
            var sql = Nominal.GetSqlQuery(false) +
                @" WHERE en.ent10_id = @Id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // Any JSON chunks SQL Server returns are joined before deserializing, as in
            // GetDeliveryAddresses.
            var result = Query<string>(sql, new { Id = id });

            if (result != null)
                return Json.Deserializejson<Nominal>(string.Join("", result));

            return null;
        }

        public IEnumerable<ProdutoValorPersonalizado> GetValoresPersonalizados(string entidadeId, string empresaid, int? produtoid = null)
        {
            // The SQL is built entirely by ProdutoValorPersonalizado.GetSqlQuery, so no parameters
            // are passed to Query; a null produtoid is passed through to that builder.
            var sql = ProdutoValorPersonalizado.GetSqlQuery(entidadeId, empresaid, produtoid);

            return Query<ProdutoValorPersonalizado>(sql);
        }

        /// <param name="empresaid">Entity parentId to filter</param>
        /// <param name="criterio">Criteria to search an Entity in the Search form</param>
        /// <returns></returns>
        public IEnumerable<EntidadePesquisa> Pesquisa(string empresaid, string criterio)
        {
            // SaldoDisponivel here adds the limit and the current balance, e.g. 1000 + (-300) =
            // 700; ISNULL wraps the sum, so a NULL in either column gives 0. The code match is a
            // prefix match after '.', '-' and '/' are stripped from the criterion, so
            // "123.456.789-00" becomes "12345678900%". The name match finds the text anywhere in
            // the name. Deactivated relations are excluded.
            var sql = "SELECT " +
                            "ee.ent01_id Id " +
                            ",dbo.FN_MaskCpfCnpj(ee.ent01_codigo) Codigo " +
                            ",UPPER(ee.ent01_nome) Nome " +
                            ",ISNULL(fc.fin07_limite, 0) Limite " +
                            ",ISNULL(fc.fin07_saldoatual, 0) SaldoAtual " +
                            ",ISNULL(fc.fin07_limite + fc.fin07_saldoatual, 0) SaldoDisponivel " +
                      $"FROM dbo.ent01_entidades ee " +
                      "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id " +
                                                       "AND re.tip01_id = 'CLI' " +
                                                       "AND re.ent01_parentid = @EmpresaId " +
                      "LEFT JOIN dbo.fin07_contascorrentes fc ON fc.fin07_id = re.fin07_controleid " +
                      "WHERE " +
                        "(ee.ent01_codigo LIKE REPLACE(REPLACE(REPLACE(@Criterio + '%', '.',''),'-',''), '/', '') " +
                        "OR ee.ent01_nome LIKE '%' + @Criterio + '%') " +
                        "AND re.rel01_desativado = 0 ";

            // A null criterio is bound as "", which turns both LIKE patterns into '%' and lists
            // every active client of the company.
            return Query<EntidadePesquisa>(sql, new { EmpresaId = empresaid, Criterio = criterio ?? "" });
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL string literal
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // A null value becomes an empty string, and each single quote is doubled so the value
            // stays inside its literal, e.g. O'Brien becomes O''Brien.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
