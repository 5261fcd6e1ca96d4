/*
 * Reads fuelling records (cmb06_abastecimentos) through the Query helpers of RepositoryBase, with
 * Dapper parameter objects, and returns detail lists, single totals, pump counter readings or
 * OData summaries. The detail and summary entry points each take one pipe-separated string. They
 * split it into a view code, a date range, a time range and a company id, then pick a SQL text by
 * the view code. GetAbastecimentosDetalhes binds those values as parameters, while ODataList
 * quotes them into the SQL after EscapeLiteral. GetEncerrantesPorPeriodo combines four separate
 * queries into one EncerranteInfo and derives the unit price from the counter span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys.Monitor;

namespace FenteDex.Repository.Combustiveis
{
    public class AbastecimentosRepository : RepositoryBase<Abastecimento>
    {

        /// <summary>
        ///     Busca uma listagem detalhada dos abastecimentos feitos em um determinado período
        /// </summary>
        /// <param name="auxiliar">
        ///     tipoview|datainicio|datafim|horainicio|horafim|empresaid
        ///     tipoview -> A - Aferição | F - Funcionário | C - Caixa | B - Bico
        /// </param>
        /// <returns>
        /// </returns>
        public List<AbastecimentoList> GetAbastecimentosDetalhes(string auxiliar)
        {
            // auxiliar must hold at least six '|'-separated segments in the order
            // view|dtIni|dtFim|hrIni|hrFim|empresaid. Fewer segments make the indexing below throw
            // IndexOutOfRangeException before the empty-value check runs, and extra segments are
            // ignored.
            var auxs = auxiliar.Split('|');
            var tipoView = auxs[0];
            var dtIni = auxs[1];
            var dtFim = auxs[2];
            var hrIni = auxs[3];
            var hrFim = auxs[4];
            var empresaid = auxs[5];
            var sql = string.Empty;
            // Every segment must be non-empty, both times included. An input such as 'B|a|b|||x'
            // survives the split but fails here with the generic Exception.
            if (string.IsNullOrEmpty(tipoView) || string.IsNullOrEmpty(dtIni) || string.IsNullOrEmpty(dtFim) || string.IsNullOrEmpty(empresaid) || string.IsNullOrEmpty(hrIni) || string.IsNullOrEmpty(hrFim))
                throw new Exception("Parâmetros não informados corretamente!");

            // Only the codes B, C, F and A select a query, and they are compared case-sensitively.
            switch (tipoView)
            {
                // Nozzle view: one row per fuelling, with the name taken from the employee in
                // ent07_funcionarioid. The inner join to dvs01 leaves out fuellings that have no
                // sale document.
                case "B":

                    // Both LAG expressions use the same ordering as the final ORDER BY, so
                    // "previous" means the row listed just above. EncerranteDiferente is 1 when a
                    // row's starting counter differs from the previous row's closing counter:
                    // previous final 1500.0 and current initial 1500.0 give 0, while current
                    // initial 1502.3 gives 1. On the first row LAG is NULL, the comparison is
                    // unknown and the CASE yields 0. BicoEncerranteAnterior carries the previous
                    // row's nozzle, so a comparison that crosses into another nozzle can be
                    // recognised.
                    sql = "SELECT " +
                        "ca.cmb06_bico Id " +
                        ",REPLACE(STR(ca.cmb06_tanque, 3), SPACE(1), '0') Tanque " +
                        ",di.dvs01_codigo CodigoVenda " +
                        ",ca.cmb06_datahoramovimento DataMovimento " +
                        ",di.dvs01_id DocumentoVendaId " +
                        ",ee.ent01_nome EntidadeNome " +
                        ",ca.cmb06_tipouso TipoUso " +
                        ",LAG (ca.cmb06_bico, 1) OVER (ORDER BY " +
                                                                                                        "ca.cmb06_bico " +
                                                                                                        ",ca.cmb06_encerranteinicial" +
                                                                                                        ",ca.cmb06_encerrantefinal" +
                                                                                                        ",ca.cmb06_tanque " +
                                                                                                        ",ca.cmb06_datahoramovimento) BicoEncerranteAnterior " +
                        ",CASE WHEN (ca.cmb06_encerranteinicial <> (LAG (ca.cmb06_encerrantefinal, 1) OVER (ORDER BY " +
                                                                                                                                                "ca.cmb06_bico " +
                                                                                                                                                ",ca.cmb06_encerranteinicial" +
                                                                                                                                                ",ca.cmb06_encerrantefinal" +
                                                                                                                                                ",ca.cmb06_tanque " +
                                                                                                                                                ",ca.cmb06_datahoramovimento))) THEN 1 ELSE 0" +
                                                                                                                                                " END EncerranteDiferente" +
                        ",ca.cmb06_encerranteinicial EncerranteInicial " +
                        ",ca.cmb06_quantidade Quantidade " +
                        ",ca.cmb06_encerrantefinal EncerranteFinal " +
                        ",ca.cmb06_vplaplicada ValorUnitario " +
                        ",ca.cmb06_valortotal ValorTotal " +
                        "FROM dbo.cmb06_abastecimentos ca" +
                        " INNER JOIN dbo.cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id " +
                        "INNER JOIN dbo.dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id " +
                        "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = ca.ent07_funcionarioid " +
                        "WHERE " +
                        " cm.ent01_empresaid = @empresaid " +
                        " AND CAST(ca.cmb06_datahoramovimento AS DATE) BETWEEN @dtIni AND @dtFim " +
                        " AND CAST(ca.cmb06_datahoramovimento AS TIME) BETWEEN @hrIni AND @hrFim " +
                        $" ORDER BY ca.cmb06_bico,ca.cmb06_encerranteinicial,ca.cmb06_encerrantefinal,ca.cmb06_tanque,ca.cmb06_datahoramovimento;";
                    break;
                case "C":

                    // Cash-register view: the period filter applies to the register's opening time
                    // (fin05_datahoraabertura), not to the fuelling time. A fuelling made after
                    // midnight therefore still appears under a register opened inside the range.
                    // The name is the sale document's operator, and each row needs a sale document
                    // linked to a register. LAG and EncerranteDiferente work as in the nozzle
                    // view.
                    sql = "SELECT " +
                        "fc.fin05_id Id " +
                        ",ca.cmb06_abastecimentoid AbastecimentoId " +
                        ",ca.cmb06_bico BicoNumero " +
                        ",di.dvs01_codigo CodigoVenda " +
                        ",ca.cmb06_datahoramovimento DataMovimento " +
                        ",di.dvs01_id DocumentoVendaId " +

                        ",ee.ent01_nome EntidadeNome " +
                        ",ca.cmb06_tipouso TipoUso " +
                        ",REPLACE (STR (ca.cmb06_tanque, 3), SPACE (1), '0') Tanque " +

                        ",LAG (ca.cmb06_bico, 1) OVER (" +
                                                        "ORDER BY " +
                                                        "	ca.cmb06_bico " +
                                                        "	,ca.cmb06_encerranteinicial " +
                                                        "	,ca.cmb06_encerrantefinal " +
                                                        "	,ca.cmb06_tanque " +
                                                        "	,ca.cmb06_datahoramovimento" +
                                                        ") BicoEncerranteAnterior " +

                        ",CASE WHEN (ca.cmb06_encerranteinicial <> (LAG (ca.cmb06_encerrantefinal, 1) OVER (" +
                                                                                                                                                                                                                "ORDER BY " +
                                                                                                                                                                                                                "	ca.cmb06_bico " +
                                                                                                                                                                                                                "	,ca.cmb06_encerranteinicial " +
                                                                                                                                                                                                                "	,ca.cmb06_encerrantefinal " +
                                                                                                                                                                                                                "	,ca.cmb06_tanque " +
                                                                                                                                                                                                                "	,ca.cmb06_datahoramovimento" +
                                                                                                                                                                                                                "))) THEN 1 ELSE 0 END EncerranteDiferente " +
                       
                        ",ca.cmb06_encerranteinicial EncerranteInicial " +
                        ",ca.cmb06_quantidade Quantidade " +
                        ",ca.cmb06_encerrantefinal EncerranteFinal " +
                        ",ca.cmb06_vplaplicada ValorUnitario " +
                        ",ca.cmb06_valortotal ValorTotal " +
                        "FROM dbo.cmb06_abastecimentos ca " +
                        "INNER JOIN dbo.cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id " +
                        "INNER JOIN dbo.dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id " +
                        "INNER JOIN dbo.fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                        "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid " +

                        "WHERE " +
                        "fc.ent01_empresaid = @empresaid " +
                        "AND CAST(fc.fin05_datahoraabertura AS DATE) BETWEEN @dtIni AND @dtFim " +
                        "AND CAST(fc.fin05_datahoraabertura AS TIME) BETWEEN @hrIni AND @hrFim " +
                        "ORDER BY ca.cmb06_bico ,ca.cmb06_encerranteinicial ,ca.cmb06_encerrantefinal ,ca.cmb06_tanque ,ca.cmb06_datahoramovimento; ";
                    break;
                case "F":
                case "A":

                    // Id and FuncionarioId both hold the employee id cast to text. The tank number
                    // is padded by STR and REPLACE: STR(7, 3) gives two spaces followed by 7, and
                    // replacing the spaces yields '007'. No entity join is made here, so these
                    // views return the product name but no employee name.
                    sql = "SELECT " +
                                    "CAST(ca.ent07_funcionarioid AS VARCHAR(38)) Id "+
                                    " , ca.cmb06_id AbsId"+
                                    ", CAST(ca.ent07_funcionarioid AS VARCHAR(38)) FuncionarioId"+
                                    ", ca.cmb06_bico BicoNumero"+
                                    ", REPLACE (STR (ca.cmb06_tanque, 3), SPACE (1), '0') Tanque"+
                                    ", di.dvs01_codigo CodigoVenda"+
                                    ", ca.cmb06_datahoramovimento DataMovimento"+
                                    ", di.dvs01_id DocumentoVendaId"+
                                    ", CONCAT(pp.prd01_codigo, ' - ', pp.prd01_descricao) ProdutoNome"+
                                    ", ca.cmb06_tipouso TipoUso"+
                                    ", LAG (ca.cmb06_bico, 1) OVER (ORDER BY " +
                                                                                                        " ca.cmb06_bico"+
                                                                                                        ",ca.cmb06_encerranteinicial"+
                                                                                                        ",ca.cmb06_encerrantefinal"+
                                                                                                        ",ca.cmb06_tanque "+
                                                                                                        ",ca.cmb06_datahoramovimento) BicoEncerranteAnterior"+
                                    ",CASE WHEN (ca.cmb06_encerranteinicial <> (LAG (ca.cmb06_encerrantefinal, 1) OVER (ORDER BY "+
                                                                                                                                                " ca.cmb06_bico"+
                                                                                                                                                ",ca.cmb06_encerranteinicial"+
                                                                                                                                                ",ca.cmb06_encerrantefinal"+
                                                                                                                                                ",ca.cmb06_tanque "+
                                                                                                                                                ",ca.cmb06_datahoramovimento))) THEN 1 ELSE 0 " +
                                                                                                                                                "  END EncerranteDiferente"+
                                    ", ca.cmb06_encerranteinicial EncerranteInicial"+
                                    ", ca.cmb06_quantidade Quantidade"+
                                    ", ca.cmb06_encerrantefinal EncerranteFinal"+
                                    ", ca.cmb06_vplaplicada ValorUnitario"+
                                    ", ca.cmb06_valortotal ValorTotal"+
                                    " FROM dbo.cmb06_abastecimentos ca"+
                                    " INNER JOIN dbo.cmb09_monitores cm ON cm.cmb09_id = ca.cmb09_id"+
                                   
                                    " INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = ca.prd01_id " ;
                    // Calibration (A) uses a LEFT JOIN, so calibration fuellings without a sale
                    // document are kept with null sale columns. F uses an INNER JOIN and drops
                    // them.
                    sql += tipoView == "A"?
                                    " LEFT JOIN " :
                                    " INNER JOIN ";
                    // Date and time are filtered separately on the movement timestamp, with
                    // inclusive bounds. With hrIni 08:00 and hrFim 18:00 over several days, only
                    // fuellings between 08:00 and 18:00 on each day come back, so one at 20:00 is
                    // excluded even inside the date range. For A the extra condition keeps only
                    // tipouso 'AFR'.
                    sql += " dbo.dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id" +
                                    " WHERE cm.ent01_empresaid = @empresaid" +
                                    " AND CAST(ca.cmb06_datahoramovimento AS DATE) BETWEEN @dtIni AND @dtFim" +
                                    " AND CAST(ca.cmb06_datahoramovimento AS TIME) BETWEEN @hrIni AND @hrFim " +
                                    (tipoView == "A" ? " AND ca.cmb06_tipouso = 'AFR' " : "")+
                                    " ORDER BY ca.cmb06_bico,ca.cmb06_encerranteinicial,ca.cmb06_encerrantefinal,ca.cmb06_tanque,ca.cmb06_datahoramovimento;";
                   
                    break;
            }

            // The anonymous object's property names supply @empresaid, @dtIni, @dtFim, @hrIni and
            // @hrFim to every branch. SQL Server converts the text values when comparing them with
            // the DATE and TIME casts.
            return Query<AbastecimentoList>(sql, new { empresaid, dtIni, dtFim, hrIni, hrFim }).ToList();
        }
        /// <summary>
        ///     Busca os abastecimentos de uma venda, com o total do documento e o valor das negociações.
        /// </summary>
        /// <param name="vendaId"></param>
        /// <returns></returns>
        public List<AbastecimentoList> GetAbastecimentosPorVendaId(long vendaId)
        {
            // Reads the fuellings of one sale document with the document total and the net value
            // of its negotiations. The LEFT JOIN to dvs09 repeats each fuelling once per
            // negotiation, and the GROUP BY collapses the copies while summing the values with 'D'
            // rows negated. For example, 'D' 5.00 plus another operation at 2.00 gives -3.00, and
            // no negotiations give 0 through ISNULL. Here vplaplicada fills ValorInformado and
            // vploriginal fills ValorUnitario, whereas the detail views put vplaplicada in
            // ValorUnitario.
            var sql = "SELECT" +
                    " ca.cmb06_bico BicoNumero" +
                    " , ca.cmb06_datahoramovimento DataMovimento" +
                    " , ca.cmb06_encerranteinicial EncerranteInicial" +
                    " , ca.cmb06_quantidade Quantidade" +
                    " , ca.cmb06_encerrantefinal EncerranteFinal" +
                    " , ca.cmb06_vplaplicada ValorInformado" +
                    " , ca.cmb06_vploriginal ValorUnitario" +
                    " , ca.cmb06_valortotal ValorTotal" +
                    " , dt.dvs06_totaldocumento TotalDocumento" +
                    " , ISNULL(SUM(IIF(dn.dvs09_operacao = 'D', dn.dvs09_valor *-1, dn.dvs09_valor)), 0) ValorNegociacao" +
                    " FROM cmb06_abastecimentos ca" +
                    " LEFT JOIN dvs09_negociacoesad dn ON dn.dvs01_id = ca.dvs01_id" +
                    " LEFT JOIN dvs06_totais dt ON dt.dvs01_id = ca.dvs01_id" +
                    " WHERE " +
                    $"ca.dvs01_id = {vendaId} " +
                    "GROUP BY" +
                        " ca.cmb06_bico" +
                        " , ca.cmb06_datahoramovimento" +
                        " , ca.cmb06_encerranteinicial" +
                        " , ca.cmb06_quantidade" +
                        " , ca.cmb06_encerrantefinal" +
                        " , ca.cmb06_vplaplicada" +
                        " , ca.cmb06_vploriginal" +
                        " , ca.cmb06_valortotal" +
                        " , dt.dvs06_totaldocumento ORDER BY ca.cmb06_datahoramovimento, ca.cmb06_bico;";

            // vendaId is a long written into the text, so no parameter object is passed.
            // TotalDocumento is null for a document with no dvs06_totais row, because that join is
            // outer.
            return Query<AbastecimentoList>(sql).ToList();
        }

        /// <summary>
        ///     Busca a quantidade de litros totais que foram vendidos por um bico dentro de um caixa. 
        /// </summary>
        /// <param name="idBico"></param>
        /// <param name="idCaixa"></param>
        /// <returns></returns>
        public decimal GetAbastecimentosTotalLitrosPorBico(long idBico, long idCaixa)
        {
            // Matches on the nozzle id (cmb02_id), not the nozzle number, inside one cash register
            // id. ISNULL turns an empty match into 0, so the caller gets 0 rather than null when
            // nothing was sold.
            var sql = "SELECT " +
                          "ISNULL(SUM(ca.cmb06_quantidade),0) Litros " +
                          "FROM cmb06_abastecimentos ca " +
                          "WHERE " +
                          $"ca.cmb02_id = {idBico} " +
                          $"AND ca.fin05_id = {idCaixa};";

            return QueryFirstOrDefault<decimal>(sql);
        }

        /// <summary>
        ///     Busca os abastecimentos por afericao
        /// </summary>
        /// <param name="abastecimentosid"></param>
        /// <returns></returns>
        public IEnumerable<Abastecimento> GetAfericoesRealizadas(List<string> abastecimentosid)
        {
            // Loads the listed fuellings whatever their tipouso, with product and employee names
            // upper-cased. The timestamp is also returned as text Data (dd/MM/yyyy) and Hora
            // (HH:mm). The inner joins drop any fuelling whose product or employee row is missing.
            var sql = $"SELECT ab.cmb06_id AS Id, ab.cmb06_abastecimentoid AS AbastecimentoId, " +
                " UPPER(pr.prd01_descricao) AS BicoDescricao " +
                " , ab.cmb06_bico AS BicoNumero" +
                ", ab.cmb06_datahoramovimento DataHoraMovimento" +
                ", ab.cmb06_encerranteinicial AS EncerranteInicial" +
                ", ab.cmb06_encerrantefinal AS EncerranteFinal" +
                ", ab.cmb06_quantidade AS Quantidade " +
                ", fu.ent01_id AS FuncionarioId" +
                ", UPPER(fu.ent01_nome) AS FuncionarioNome" +
                ", pr.prd01_id AS ProdutoId" +
                ", CONCAT(pr.prd01_codigo, ' - ', UPPER(pr.prd01_descricao)) AS ProdutoDescricao" +
                ", FORMAT(ab.cmb06_datahoramovimento, 'dd/MM/yyyy') AS Data" +
                ", FORMAT(ab.cmb06_datahoramovimento, 'HH:mm') AS Hora " +
                "FROM" +
                "         dbo.cmb06_abastecimentos ab " +
                "INNER JOIN dbo.prd01_produtos pr ON pr.prd01_id = ab.prd01_id" +
                " INNER JOIN dbo.ent01_entidades fu ON fu.ent01_id = ab.ent07_funcionarioid" +
                " WHERE  ab.cmb06_id IN @abastecimentosid";

            // Dapper expands 'IN @abastecimentosid' into one parameter per list element.
            return Query<Abastecimento>(sql, new { abastecimentosid });
        }

        /// <summary>
        ///     Busca os valores encerrantes das bombas em um periodo
        /// </summary>
        /// <param name="bicoId"></param>
        /// <param name="dtInicial"> data de inicial </param>
        /// <param name="dtFinal"> data final </param>
        /// <returns></returns>
        public EncerranteInfo GetEncerrantesPorPeriodo(string bicoId, DateTime dtInicial, DateTime dtFinal)
        {
            // Only Bico is set here; VPL keeps its default when the period has no positive sales
            // value.
            var resultado = new EncerranteInfo
            {
                Bico = bicoId
            };

            // Template for the four queries below: {0} is the selected expression, {1} an extra
            // tipouso filter ending in a space, {2} the operator, {3} one or two quoted timestamps
            // and {4} an ORDER BY. ISNULL(tipouso, '') keeps rows whose tipouso is null, which a
            // plain != 'BFR' would drop because comparing NULL is unknown.
            var baseSql = "SELECT {0} FROM cmb06_abastecimentos fa WHERE fa.cmb02_id = @bicoId {1}AND fa.cmb06_datahoramovimento {2} {3} {4}";

            // Abertura is the starting counter of the lowest-id non-BFR fuelling at or after
            // dtInicial, with no upper bound. QueryFirstOrDefault takes the first row of the
            // ascending order and gives 0 when there is none.
            resultado.Abertura = QueryFirstOrDefault<decimal>(string.Format(baseSql, "fa.cmb06_encerranteinicial", @"AND ISNULL(fa.cmb06_tipouso, '') != 'BFR' ", ">=", String.Format("'{0:yyyy/MM/dd HH:mm:ss}'", dtInicial), "ORDER BY fa.cmb06_id ASC"), new { bicoId });

            // Fechamento mirrors it: the closing counter of the highest-id non-BFR fuelling at or
            // before dtFinal, with no lower bound.
            resultado.Fechamento = QueryFirstOrDefault<decimal>(string.Format(baseSql, "fa.cmb06_encerrantefinal", @"AND ISNULL(fa.cmb06_tipouso, '') != 'BFR' ", "<=", String.Format("'{0:yyyy/MM/dd HH:mm:ss}'", dtFinal), "ORDER BY fa.cmb06_id DESC"), new { bicoId });

            // Sums the litres of 'AFR' fuellings between both timestamps, inclusive.
            resultado.Afericao = QueryFirstOrDefault<decimal>(string.Format(baseSql, "ISNULL (SUM (fa.cmb06_quantidade), 0)", @"AND fa.cmb06_tipouso = 'AFR' ", "BETWEEN", String.Format("'{0:yyyy/MM/dd HH:mm:ss}' AND '{1:yyyy/MM/dd HH:mm:ss}'", dtInicial, dtFinal), ""), new { bicoId });

            // Sums the value of the non-BFR fuellings in the same inclusive window.
            var vplTotal = QueryFirstOrDefault<decimal>(string.Format(baseSql, "ISNULL(SUM(fa.cmb06_valortotal), 0)", @"AND ISNULL(fa.cmb06_tipouso, '') != 'BFR' ", "BETWEEN", String.Format("'{0:yyyy/MM/dd HH:mm:ss}' AND '{1:yyyy/MM/dd HH:mm:ss}'", dtInicial, dtFinal), ""), new { bicoId });

            if (vplTotal > 0)
            {
                // The unit price is sales value over the counter span: Abertura 1000, Fechamento
                // 1400 and vplTotal 2400 give 2400 / 400 = 6 per litre.
                resultado.VPL = vplTotal / (resultado.Fechamento - resultado.Abertura);
            }

            return resultado;
        }

        /// <summary>
        ///     Busca o último valor encerranteFinal do bico informado
        /// </summary>
        /// <param name="bicoId"></param>
        /// <returns></returns>
        public decimal GetEncerranteUltimoAbastecimentoBico(string bicoId)
        {
            // The latest reading is picked by highest cmb06_id rather than by movement time.
            // QueryFirstOrDefault takes that first row and yields 0 when the nozzle has no
            // fuellings.
            string sql = "SELECT ca.cmb06_encerrantefinal EncerranteFinal" +
                    " FROM cmb06_abastecimentos ca" +
                    " WHERE ca.cmb02_id = @bicoId" +
                    " ORDER BY ca.cmb06_id DESC;";

            return QueryFirstOrDefault<decimal>(sql, new { bicoId });
        }

        /// <summary>
        ///     Busca informações totalizadas por entidade
        /// </summary>
        /// <param name="auxiliar">
        ///     operador|dtInicio|dtFim|hrinicio|hrFim|empresaId
        ///     operador -> A = Aferição | B = Bico | C = Caixa | F = Funcionario
        /// </param>
        /// <returns></returns>
        public ODataSource<AbastecimentoList> ODataList(ODataQueryOptions<AbastecimentoList> options, string auxiliar)
        {
            // Same six-segment layout and validation as GetAbastecimentosDetalhes. The view code
            // is only compared in the switch and never written into the SQL, so it is not escaped.
            var auxs = auxiliar.Split('|');
            var tipoView = auxs[0];
            var dtIni = auxs[1];
            var dtFim = auxs[2];
            var hrIni = auxs[3];
            var hrFim = auxs[4];
            var empresaid = auxs[5];
            var sql = string.Empty;
            if (string.IsNullOrEmpty(tipoView) || string.IsNullOrEmpty(dtIni) || string.IsNullOrEmpty(dtFim) || string.IsNullOrEmpty(empresaid) || string.IsNullOrEmpty(hrIni) || string.IsNullOrEmpty(hrFim))
                throw new Exception("Parâmetros não informados corretamente!");

            // These values are embedded as quoted literals, so each single quote is doubled first:
            // a'b becomes a''b and reads back as a'b inside the quotes.
            empresaid = EscapeLiteral(empresaid);
            dtIni = EscapeLiteral(dtIni);
            dtFim = EscapeLiteral(dtFim);
            hrIni = EscapeLiteral(hrIni);
            hrFim = EscapeLiteral(hrFim);

            switch (tipoView)
            {
                case "B":
                    // Nozzle summary: one row per nozzle and product with summed litres and value.
                    // The pump and monitor joins tie the nozzle to the company, and the volume and
                    // stock joins supply the tank's product. ab.prd01_id = ee.prd01_id keeps only
                    // fuellings of that product. bc.cmb02_id is in the GROUP BY, so two nozzles
                    // sharing a number on different pumps stay separate rows with the same Id.
                    sql = "SELECT " +
                         " bc.cmb02_numero Id" +
                         " ,ee.prd01_id ProdutoId" +
                         " ,pp.prd01_codigo ProdutoCodigo" +
                         " ,pp.prd01_descricao ProdutoNome" +
                         " ,SUM(ab.cmb06_quantidade) Quantidade" +
                         " ,SUM(ab.cmb06_valortotal) ValorTotal" +
                         " FROM  dbo.cmb02_bicos bc" +
                         " INNER JOIN dbo.cmb01_bombas cb2 ON cb2.cmb01_id = bc.cmb01_id " +
                         " INNER JOIN dbo.cmb09_monitores cm ON cm.cmb09_id = cb2.cmb09_id " +
                         " INNER JOIN dbo.est09_volumes ev ON ev.est09_id = bc.est09_id " +
                         " INNER JOIN dbo.est01_estoques ee ON ee.est01_id = ev.est01_id " +
                         " INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = ee.prd01_id " +
                         " INNER JOIN dbo.cmb06_abastecimentos ab ON ab.cmb02_id = bc.cmb02_id " +
                         " WHERE " +
                         $" cm.ent01_empresaid = '{empresaid}' " +
                         $" AND CAST(ab.cmb06_datahoramovimento AS DATE) BETWEEN '{dtIni}' AND '{dtFim}' " +
                         $" AND CAST(ab.cmb06_datahoramovimento AS TIME) BETWEEN '{hrIni}' AND '{hrFim}' " +
                         " AND ab.prd01_id = ee.prd01_id " +
                         " GROUP BY bc.cmb02_numero ,bc.cmb02_id ,ee.prd01_id ,pp.prd01_codigo ,pp.prd01_descricao " +
                         "ORDER BY bc.cmb02_numero ";

                    break;

                case "C":

                    // Cash-register summary built only from fin06 totals; no fuelling rows are
                    // involved. Diferenca is informed minus computed value, so informed 1050 and
                    // computed 1000 give 50. Descricao holds the operator name, turno and opening
                    // time in brackets. ' - Fech:' and the closing time are added only when the
                    // register has a closing time.
                    sql = "SELECT " +
                        "fc.fin05_id Id " +
                        ",CONCAT (UPPER (ee.ent01_nome), ' - Turno: ', CAST(fc.fin05_turno AS VARCHAR(2)), ' " +
                        "[Abert. ', FORMAT (fc.fin05_datahoraabertura, 'dd/MM/yyyy HH:mm'))  +" +
                        " CASE WHEN fc.fin05_datahorafechamento IS NULL THEN ']' ELSE CONCAT(' - Fech:', FORMAT (fc.fin05_datahorafechamento, 'dd/MM/yyyy HH:mm'), ']') END" +
                        " Descricao , SUM (fct.fin06_valorInformado) - SUM (fct.fin06_valor) Diferenca" +
                        ",SUM (fct.fin06_quantidade) Quantidade " +
                        ",SUM (fct.fin06_valorInformado) ValorInformado " +
                        ",SUM (fct.fin06_valor) ValorTotal" +
                        " FROM dbo.fin05_caixas fc" +
                        " INNER JOIN dbo.[fin06_caixas-totais] fct ON fct.fin05_id = fc.fin05_id " +
                        "INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = fc.ent01_operadorid " +
                        "WHERE " +
                        $"fc.ent01_empresaid = '{empresaid}' " +
                        $"AND CAST(fc.fin05_datahoraabertura AS DATE) BETWEEN '{dtIni}' AND '{dtFim}' " +
                        $"AND CAST(fc.fin05_datahoraabertura AS TIME) BETWEEN '{hrIni}' AND '{hrFim}' GROUP BY " +
                        "fc.fin05_id ,ee.ent01_nome ,fc.fin05_turno ,fc.fin05_datahoraabertura ,fc.fin05_datahorafechamento" +
                        " ORDER BY fc.fin05_datahoraabertura ,fc.fin05_datahorafechamento ,ee.ent01_nome";

                    break;
                // One row per employee with summed litres and value; A additionally keeps only
                // 'AFR' fuellings. EntidadeCpf comes from ent01_codigo through the database
                // function FN_MaskCpfCnpj.
                case "A":
                case "F":
                    sql = "SELECT " +
                        "CAST(ee.ent01_id AS VARCHAR(38)) Id" +
                        ",ee.ent01_matricula Matricula" +
                        ",dbo.FN_MaskCpfCnpj(ee.ent01_codigo) EntidadeCpf" +
                        ",ee.ent01_nome EntidadeNome" +
                        ",SUM(ab.cmb06_quantidade) Quantidade" +
                        ",SUM(ab.cmb06_valortotal) ValorTotal" +
                        " FROM dbo.cmb06_abastecimentos ab" +
                        " INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = ab.ent07_funcionarioid " +
                        "INNER JOIN cmb09_monitores cm ON cm.cmb09_id = ab.cmb09_id" +
                        " WHERE " +
                        $"cm.ent01_empresaid = '{empresaid}' " +
                        $"AND CAST(ab.cmb06_datahoramovimento AS DATE) BETWEEN '{dtIni}' AND '{dtFim}' " +
                        $"AND CAST(ab.cmb06_datahoramovimento AS TIME) BETWEEN '{hrIni}' AND '{hrFim}' " +
                        $"AND ab.ent07_funcionarioid = ee.ent01_id {(tipoView == "A" ? " AND ab.cmb06_tipouso = 'AFR' " : "")} " +
                        $" GROUP BY ee.ent01_id ,ee.ent01_matricula ,ee.ent01_codigo ,ee.ent01_nome ORDER BY ee.ent01_nome";
                    break;
            }

            return ToODataSource<AbastecimentoList>(sql, options);
        }

        /// <summary>
        /// Callers pass only segments already checked as non-empty, so valor is never null here.
        /// </summary>
        private static string EscapeLiteral(string valor)
        {
            return valor.Replace("'", "''");
        }

        public AbastecimentosRepository() : base(null)
        {
        }
    }
}
