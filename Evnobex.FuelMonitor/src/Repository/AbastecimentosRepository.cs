/*
 * Reads, tags and totals rows of fmr.fmr03_abastecimentos, joined where needed with nozzle rows
 * (fmr04_bicos), identification cards (fmr07_cartoesidentfid) and monitors (fmr02). Every method
 * builds SQL text and runs it through the inherited Query, QueryFirstOrDefault and
 * ExecuteSqlCommand helpers, mostly with Dapper parameter objects whose property names must match
 * the @ placeholders in that text. The state the methods share is the pair of columns
 * fmr03_tipouso and fmr03_vinculoinfo: the tagging methods write or reset both, and the pending
 * lists, the confirmation check and the totals filter on them, with a NULL tipouso meaning
 * pending. Several list methods reuse one query builder, and the async region runs synchronous
 * methods on the thread pool.
 */
using Dapper;
using Microsoft.AspNetCore.OData.Query;
using System;
using System.Data;
using System.Collections.Generic;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository.Base;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using Microsoft.AspNetCore.OData.Results;
using FenteDex.Library.Extensions;
using FenteDex.Library.BaseObjects;
using System.Linq;
using System.Threading.Tasks;

namespace Evnobex.FuelMonitor.Repository
{
    /// <summary>
    /// Repository for Abastecimento rows; every query targets the fmr schema and most read with
    /// WITH(NOLOCK) table hints.
    /// </summary>
    public class AbastecimentosRepository : RepositoryBase<Abastecimento>
    {
        /// <summary>
        /// Page wrapper for OData lists: count holds the number of rows before paging and result
        /// holds only the requested page.
        /// </summary>
        public class ODataSource1<TList> where TList : ListBase
        {
            public int count { get; set; }
            public IEnumerable<TList> result { get; set; }
        }

        /// <summary>
        /// Deduplicates on StrFull: when a row with the same fmr03_strfull already exists, its id
        /// is returned and base.AddOrUpdate is never called, so the existing row is left unchanged.
        /// The query has no ORDER BY, so if several rows share the value, the id is whichever row
        /// the server returns first.
        /// </summary>
        public override object AddOrUpdate(Abastecimento entity)
        {
            string squery = "SELECT fa.fmr03_id FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) WHERE ";
            squery += "fmr03_strfull = @strfull";

            // A nullable type is used so that "no match" arrives as null rather than 0, which is
            // what sends the entity on to base.AddOrUpdate.
            long? id = this.QueryFirstOrDefault<long?>(squery, new { strfull = entity.StrFull });
            if (id != null)
            {
                return id;
            }

            return base.AddOrUpdate(entity); ;
        }

        /// <summary>
        /// Builds the SELECT shared by the pending and period lists; the column aliases match
        /// AbastecimentoList properties so Dapper maps by name. The INNER JOINs drop any row
        /// without a nozzle of the same code on the same monitor or without a matching card.
        /// Callers must supply parameters named monitorid, tipouso, bicocodigos, biconumeros,
        /// operadorid and identificador for whichever filters they turn on.
        /// </summary>
        private string GetAbastecimentosListQuery(string monitorid = null, string operadorid = null, string bicocodigo = null, string tipouso = null, long? id = null, string biconumero = null, string identificador = null)
        {
            string squery = "SELECT fa.fmr03_id AS Id ," +
                        "fa.fmr03_bicocodigo AS BicoCodigo ," +
                        "fb.fmr04_descricao AS BicoDescricao ," +
                        "fb.fmr04_id AS BicoId ," +
                        "fb.fmr04_numero As BicoNumero ," +
                        "fa.fmr03_datamovimento AS DataMovimento ," +
                        "fa.fmr03_encerrantefinal AS EncerranteFinal ," +
                        "fa.fmr03_encerranteincial AS EncerranteInicial ," +
                        "fb.fmr04_escalaquantidade AS EscalaQuantidade ," +
                        "fb.fmr04_escalavalorunitario AS EscalaValorUnitario ," +
                        "fc.fmr07_funcionarionome AS Frentista ," +
                        "fa.fmr03_identfid1 AS IdentFid1 ," +
                        "fa.fmr03_identfid2 AS IdentFid2 ," +
                        "fa.fmr02_id AS MonitorId ," +
                        "IIF(fa.fmr03_valorunitario <> fa.fmr03_valorunitariooriginal, 1, 0) AS PrecoPersonalizado ," +
                        "fb.fmr04_produtoid AS ProdutoId ," +
                        "fa.fmr03_quantidade AS Quantidade ," +
                        "fa.fmr03_valortotal AS ValorTotal ," +
                        "fa.fmr03_valorunitario AS ValorUnitario ," +
                        "fa.fmr03_valorunitariooriginal AS ValorUnitarioOriginal ," +
                        "fa.fmr03_strfull AS StrFull ," +
                        "fa.fmr03_tipouso AS TipoUso ," +
                        "CAST(fc.fmr07_funcionarioid AS VARCHAR(40)) VendedorId ," +
                        "fc.fmr07_funcionarionome VendedorNome ," +
                        "fa.fmr03_vinculoinfo AS VinculoInfo " +
                        "FROM " +
                        "fmr.fmr03_abastecimentos fa WITH(NOLOCK)  " +
                        "INNER JOIN fmr.fmr04_bicos fb WITH(NOLOCK) ON fa.fmr03_bicocodigo = fb.fmr04_codigo AND fb.fmr02_id = fa.fmr02_id " +
                        "INNER JOIN fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) ON fa.fmr03_identfid1 = fc.fmr07_id " +
                        "WHERE ";
            // With an id, the WHERE holds only this condition and every other argument is ignored,
            // so GetAbastecimentoPendente can run the query without a parameter object.
            if (id.HasValue)
            {
                squery += $"fa.fmr03_id = '{id}' ";
            }
            else
            {
                squery += "fa.fmr02_id = @monitorid ";

                // Three cases for tipouso: null keeps only untagged rows, an empty string adds no
                // tipouso filter at all, and any other value must equal @tipouso. For example,
                // GetListaPorPeriodo passes "" to get rows with any code, while the pending lists
                // leave it null.
                if (tipouso == null)
                {
                    squery += $"AND fa.fmr03_tipouso IS NULL ";
                }
                else
                if (!String.IsNullOrEmpty(tipouso))
                {
                    squery += "AND fa.fmr03_tipouso = @tipouso ";
                }
                // bicocodigo is a comma-separated list; Dapper expands IN @bicocodigos into one
                // parameter per element, so the caller must pass bicocodigos =
                // SplitList(bicocodigo).
                if (!String.IsNullOrEmpty(bicocodigo))
                {
                    squery += "AND fa.fmr03_bicocodigo IN @bicocodigos ";
                }
                if (!String.IsNullOrEmpty(biconumero))
                {
                    squery += "AND fb.fmr04_numero IN @biconumeros ";
                }
                // LIKE lets the operator value carry SQL wildcards; without them it behaves as an
                // equality test.
                if (!String.IsNullOrEmpty(operadorid))
                {
                    squery += " AND fc.fmr07_funcionarioid LIKE @operadorid ";
                }
                if (!String.IsNullOrEmpty(identificador))
                {
                    squery += "AND fa.fmr03_identfid2 = @identificador ";
                }
            }
            // The ORDER BY must remain last and be the only upper-case "ORDER" in the text,
            // because GetListaPorPeriodo finds it with IndexOf and inserts its date filter just
            // before it.
            squery += "ORDER BY fa.fmr03_id DESC";

            return squery;
        }

        /// <summary>
        /// Turns a comma list into trimmed items, removing spaces and surrounding single quotes;
        /// null or empty input gives an empty list. Example: " 'A1', B2 " gives ["A1", "B2"].
        /// </summary>
        private static List<string> SplitList(string values)
        {
            if (String.IsNullOrEmpty(values))
            {
                return new List<string>();
            }

            return values.Split(',').Select(x => x.Trim().Trim('\'').Trim()).ToList();
        }

        /// <summary>
        /// Same splitting as SplitList but parses each item as long, so "'12', 7" gives [12, 7]. A
        /// null string throws NullReferenceException, and an empty string or a non-numeric item
        /// makes long.Parse throw.
        /// </summary>
        private static List<long> ParseIds(string ids)
        {
            return ids.Split(',').Select(x => long.Parse(x.Trim().Trim('\''))).ToList();
        }

        /// <summary>
        /// $top and $skip are read as raw strings; a missing or unparseable value becomes 0. The
        /// SQL is rewritten with the options through ODataParseToSql, the full result is fetched,
        /// and count and paging are then done in memory. With $top absent or 0, every row is
        /// returned and $skip is ignored. Example: 25 rows, $top=10, $skip=20 gives count 25 and
        /// rows 21 to 25.
        /// </summary>
        protected ODataSource1<T> ToODataSource1<T>(string sql, ODataQueryOptions<T> options, object param = null) where T : ListBase
        {
            int.TryParse(options.RawValues.Top, out int tamanho);
            int.TryParse(options.RawValues.Skip, out int iterator);

            var result = this.Query<T>(sql.ODataParseToSql(options), param);

            return new ODataSource1<T>
            {
                count = result.Count(),
                result = tamanho == 0 ? result : result.Skip(iterator).Take(tamanho),
            };
        }

        /// <summary>
        /// Resets tipouso and vinculoinfo on one row, but only while its tipouso is 'PRE'; a row
        /// with any other code is left as it is. Returns true whatever the number of rows affected.
        /// </summary>
        public bool ClearAbastecimentosEmUsoById(long IdAbs = 0)
        {
            string squery = $"UPDATE fmr.fmr03_abastecimentos SET fmr03_tipouso = NULL , fmr03_vinculoinfo = NULL WHERE fmr03_tipouso = 'PRE' ";
            squery += $"AND fmr03_id = {IdAbs}";
            

            this.ExecuteSqlCommand(squery, CommandType.Text);
            return true;
        }
        /// <summary>
        /// tipouso may be a comma list of codes, so every row linked to clientid whose code is in
        /// that list is reset. Returns true unconditionally.
        /// </summary>
        public bool ClearAbastecimentosEmUsoClient(string clientid, string tipouso)
        {
            string squery = "UPDATE fmr.fmr03_abastecimentos SET fmr03_tipouso = NULL , fmr03_vinculoinfo = NULL WHERE fmr03_tipouso IN @tipos ";
            squery += "AND fmr03_vinculoinfo = @clientid";

            this.ExecuteSqlCommand(squery, CommandType.Text, new DynamicParameters(new { clientid, tipos = SplitList(tipouso) }));
            return true;
        }

        /// <summary>
        /// Returns true only when every id in ids exists on the monitor with exactly the given
        /// tipouso and vinculoinfo, where null or empty means the column must be NULL. Example: ids
        /// "5,6,7" with rows 5 and 7 returned leaves 6 in the Except, giving false. No matching row
        /// also gives false, and Except ignores repeated ids.
        /// </summary>
        public bool ConfirmaUsoAbastecimento(string monitorid, string ids, string tipouso, string vinculoinfo = null)
        {
            string squery = "SELECT fa.fmr03_id " +
                            "FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) ";
            List<long> listRtn = ParseIds(ids);
            squery += "WHERE fa.fmr03_id IN @listRtn AND fmr02_id = @monitorid ";
            // For an empty tipouso the clause becomes IS NULL, so the tipouso value in the
            // parameter object is simply not referenced; the same applies to vinculoinfo on the
            // next line.
            squery += $"AND fa.fmr03_tipouso {(String.IsNullOrEmpty(tipouso) ? "IS NULL" : "= @tipouso")} ";
            squery += $"AND fa.fmr03_vinculoinfo {(String.IsNullOrEmpty(vinculoinfo) ? "IS NULL" : "= @vinculoinfo")} ";

            IEnumerable<long> rtn = this.Query<long>(squery, new { monitorid, tipouso, vinculoinfo, listRtn });

            if (rtn.Any())
            {
                return !listRtn.Except(rtn).Any();
            }

            return false;
        }

        /// <summary>
        /// Uses the id mode of the builder, so the row is returned whatever its tipouso; null comes
        /// back when no row has this id or when the row has no matching nozzle or card.
        /// </summary>
        public AbastecimentoList GetAbastecimentoPendente(long id)
        {
            string squery = GetAbastecimentosListQuery(id: id);

            return this.QueryFirstOrDefault<AbastecimentoList>(squery);
        }

        /// <summary>
        /// OData variant of the pending list: tipouso stays null so only untagged rows appear,
        /// optionally narrowed by nozzle codes and fmr03_identfid2, then paged by ToODataSource1.
        /// </summary>
        public ODataSource1<AbastecimentoList> GetAbastecimentosPendentes(ODataQueryOptions<AbastecimentoList> options, string monitorid, string operadorid, string bicocodigo = null, string identificador = null)
        {
            string squery = GetAbastecimentosListQuery(monitorid, operadorid, bicocodigo, identificador: identificador);

            return this.ToODataSource1(squery, options, new { monitorid, operadorid, bicocodigos = SplitList(bicocodigo), identificador });
        }

        /// <summary>
        /// Non-paged pending list; nozzle codes and nozzle numbers are both optional comma lists
        /// and, when both are given, are combined with AND.
        /// </summary>
        public IEnumerable<AbastecimentoList> GetAbastecimentosPendentes(string monitorid, string operadorid, string bicocodigo = null, string biconumero = null)
        {
            string squery = GetAbastecimentosListQuery(monitorid, operadorid, bicocodigo, biconumero: biconumero);

            return this.Query<AbastecimentoList>(squery, new { monitorid, operadorid, bicocodigos = SplitList(bicocodigo), biconumeros = SplitList(biconumero) });
        }

        /// <summary>
        /// Pending rows of one monitor, filtered by operator only when operadorid is non-empty.
        /// </summary>
        public IEnumerable<AbastecimentoList> GetAllPendentes(string monitorid, string operadorid)
        {
            string squery = GetAbastecimentosListQuery(monitorid, operadorid);

            return this.Query<AbastecimentoList>(squery, new { monitorid, operadorid });
        }

        /// <summary>
        /// Builds a summary whose grouping depends on tipo: "B" totals per nozzle, "C" totals per
        /// product and original unit price, and "A" or "F" totals per card. Any other tipo leaves
        /// the SQL text empty before it reaches Query. Only the date parts of the two DateTimes are
        /// used; the time window is applied separately to each day. For example, two days with
        /// 08:00 to 12:00 matches only those hours on each day. Both BETWEENs are inclusive, and a
        /// window whose start is later than its end matches nothing.
        /// </summary>
        public IEnumerable<AbastecimentoList> GetGestaoAbastecimentosList(DateTime datainicial, DateTime datafinal, string horaInicial, string horaFinal, string monitorId, string tipo, bool pendentes = false)
        {
            string squery = string.Empty;

            switch(tipo)
            {
                // The nozzle code is returned as Id and the nozzle description as ProdutoNome;
                // pendentes adds the untagged-only filter.
                case "B":
                    squery = "SELECT " +
                        " fb.fmr04_codigo Id" +
                        " ,fb.fmr04_numero BicoNumero" +
                        " ,fb.fmr04_produtoid ProdutoId" +
                        " ,fb.fmr04_descricao ProdutoNome" +
                        " ,SUM(fa.fmr03_quantidade) Quantidade" +
                        " ,SUM(fa.fmr03_valortotal) ValorTotal " +
                        "FROM fmr.fmr04_bicos fb WITH(NOLOCK) " +
                        "INNER JOIN fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) ON fm.fmr02_id = fb.fmr02_id " +
                        "INNER JOIN fmr.fmr03_abastecimentos fa WITH(NOLOCK) ON fa.fmr02_id = fm.fmr02_id AND fa.fmr03_bicocodigo = fb.fmr04_codigo " +
                        "WHERE fm.fmr02_id = @monitorId " +
                        $"AND CAST(fa.fmr03_datamovimento AS DATE) BETWEEN '{datainicial:yyyy-MM-dd}' AND '{datafinal:yyyy-MM-dd}' " +
                        "AND CAST(fa.fmr03_datamovimento AS TIME) BETWEEN @horaInicial AND @horaFinal " +
                        ((!pendentes) ? " " : " AND fa.fmr03_tipouso IS NULL ") +
                        $" GROUP BY " +
                        $" fb.fmr04_codigo ,fb.fmr04_numero ,fb.fmr04_produtoid ,fb.fmr04_descricao " +
                        $"ORDER BY " +
                        $" fb.fmr04_numero;";
                    break;
                // pendentes is not applied here. "Baixada" columns count only rows coded 'VND',
                // and each difference is the total minus that part, rounded to 2 places. Example:
                // 10 L coded 'VND' plus 5 L untagged gives Quantidade 15, QuantidadeBaixada 10,
                // QuantidadeDiferenca 5. Because the original unit price is a grouping column, one
                // product can appear once per distinct price.
                case "C":
                    squery = "SELECT" +
                        " fb.fmr04_produtoid AS ProdutoId, fb.fmr04_descricao AS ProdutoNome," +
                        " ROUND(SUM(fa.fmr03_quantidade), 2) AS Quantidade," +
                        " ROUND(SUM(CASE WHEN fa.fmr03_tipouso = 'VND' THEN fa.fmr03_quantidade ELSE 0 END ), 2) AS QuantidadeBaixada," +
                        " ROUND(SUM(fa.fmr03_valortotal), 2) AS ValorTotal," +
                        " ROUND(SUM(CASE WHEN fa.fmr03_tipouso = 'VND' THEN fa.fmr03_valortotal ELSE 0 END ), 2) AS ValorBaixado," +
                        " ROUND(SUM(fa.fmr03_quantidade) - SUM( CASE WHEN fa.fmr03_tipouso = 'VND' THEN fa.fmr03_quantidade ELSE 0 END ), 2) AS QuantidadeDiferenca," +
                        " ROUND(SUM(fa.fmr03_valortotal) - SUM( CASE WHEN fa.fmr03_tipouso = 'VND' THEN fa.fmr03_valortotal ELSE 0 END ), 2) AS ValorDiferenca," +
                        " fa.fmr03_valorunitariooriginal AS ValorUnitario" +
                        " FROM fmr.fmr04_bicos AS fb WITH(NOLOCK)" +
                        " INNER JOIN fmr.fmr02_monitorescombustivel AS fm WITH(NOLOCK) ON fm.fmr02_id = fb.fmr02_id" +
                        " INNER JOIN fmr.fmr03_abastecimentos AS fa WITH(NOLOCK) ON fa.fmr02_id = fm.fmr02_id AND fa.fmr03_bicocodigo = fb.fmr04_codigo" +
                        " WHERE fm.fmr02_id = @monitorId " +
                        $" AND CAST(fa.fmr03_datamovimento AS DATE) BETWEEN '{datainicial:yyyy-MM-dd}' AND '{datafinal:yyyy-MM-dd}' " +
                        " AND CAST(fa.fmr03_datamovimento AS TIME) BETWEEN @horaInicial AND @horaFinal " +
                        " GROUP BY fb.fmr04_produtoid ,fb.fmr04_descricao ,fa.fmr03_valorunitariooriginal ORDER BY fb.fmr04_descricao;";
                    break;

                // "A" always keeps only 'AFR' rows and ignores pendentes; "F" keeps untagged rows
                // when pendentes is set and all rows otherwise.
                case "A":
                case "F":
                    squery = "SELECT" +
                        $" fc.fmr07_id Id" +
                        $" ,fc.fmr07_funcionarionome Frentista" +
                        $" ,SUM(ab.fmr03_quantidade) Quantidade" +
                        $" ,SUM(ab.fmr03_valortotal) ValorTotal " +
                        $"FROM fmr.fmr07_cartoesidentfid AS fc WITH(NOLOCK) " +
                        $"INNER JOIN fmr.fmr03_abastecimentos AS ab WITH(NOLOCK) ON ab.fmr03_identfid1 = fc.fmr07_id " +
                        $"WHERE " +
                        "ab.fmr02_id = @monitorId " +
                        $"AND CAST(ab.fmr03_datamovimento AS DATE) BETWEEN '{datainicial:yyyy-MM-dd}' AND '{datafinal:yyyy-MM-dd}' " +
                        "AND CAST(ab.fmr03_datamovimento AS TIME) BETWEEN @horaInicial AND @horaFinal " +
                        ((tipo == "A") ? " AND ab.fmr03_tipouso = 'AFR' " : ((pendentes) ? " AND ab.fmr03_tipouso IS NULL " : " ")) +
                        $" GROUP BY " +
                        $" fc.fmr07_id,fc.fmr07_funcionarionome " +
                        $"ORDER BY " +
                        $" fc.fmr07_funcionarionome;";
                    break;
            }

            // The parameter names must match @monitorId, @horaInicial and @horaFinal in every
            // branch; the dates are already embedded as yyyy-MM-dd literals.
            return this.Query<AbastecimentoList>(squery, new { monitorId, horaInicial, horaFinal });
        }

        /// <summary>
        /// Per-row detail with the same tipo and time-window rules as the summary, except that "C"
        /// and unknown codes leave the SQL empty. The LAG window runs over the whole filtered
        /// result ordered by nozzle and date, with no partition. EncerranteDiferente is therefore 1
        /// when a row's starting reading differs from the final reading of the row just before it.
        /// At a nozzle boundary that earlier row belongs to the previous nozzle, which
        /// BicoEncerranteAnterior exposes.
        /// </summary>
        public IEnumerable<AbastecimentoList> GetGestaoAbastecimentosDetalhesList(DateTime datainicial, DateTime datafinal, string horaInicial, string horaFinal, string monitorId, string tipo, bool pendentes = false)
        {
            string squery = string.Empty;

            switch (tipo)
            {
                // Windows are evaluated after WHERE and GROUP BY, so rows removed by pendentes
                // take no part in the comparison. For the first row LAG is NULL, the comparison is
                // unknown and the flag is 0. Example: previous final 1000.5 with current initial
                // 1002 gives 1.
                case "B":
                    squery = "SELECT " +
                        $"ab.fmr03_bicocodigo Id " +
                        $",ab.fmr03_datamovimento DataMovimento " +
                        $",fc.fmr07_funcionarionome Frentista " +
                        $",ab.fmr03_tipouso Status " +
                        $",LAG (ab.fmr03_bicocodigo, 1) OVER (ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento) BicoEncerranteAnterior " +
                        $",CASE " +
                        $" WHEN (ab.fmr03_encerranteincial <> (LAG (ab.fmr03_encerrantefinal, 1) OVER (ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento))) " +
                        $" THEN 1 " +
                        $" ELSE 0 " +
                        $" END EncerranteDiferente " +
                        $",ab.fmr03_encerranteincial EncerranteInicial " +
                        $",ab.fmr03_quantidade Quantidade " +
                        $",ab.fmr03_encerrantefinal EncerranteFinal " +
                        $",IIF(ab.fmr03_tipouso IS NULL, '-', ab.fmr03_tipouso) TipoUso " +
                        $",ab.fmr03_valorunitario ValorUnitario " +
                        $",ab.fmr03_valortotal ValorTotal " +
                        $"FROM fmr.fmr03_abastecimentos ab WITH(NOLOCK) " +
                        $"INNER JOIN fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) ON fm.fmr02_id = ab.fmr02_id " +
                        $"INNER JOIN fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) ON fc.fmr07_id = ab.fmr03_identfid1 " +
                        $"WHERE " +
                        "fm.fmr02_id = @monitorId " +
                        $"AND CAST(ab.fmr03_datamovimento AS DATE) BETWEEN '{datainicial:yyyy-MM-dd}' AND '{datafinal:yyyy-MM-dd}' " +
                        "AND CAST(ab.fmr03_datamovimento AS TIME) BETWEEN @horaInicial AND @horaFinal " +
                        ((!pendentes) ? " " : " AND ab.fmr03_tipouso IS NULL ") +
                        $" GROUP BY " +
                        $"ab.fmr03_bicocodigo " +
                        $",ab.fmr03_datamovimento " +
                        $",fc.fmr07_funcionarionome " +
                        $",ab.fmr03_tipouso " +
                        $",ab.fmr03_encerranteincial " +
                        $",ab.fmr03_quantidade " +
                        $",ab.fmr03_encerrantefinal " +
                        $",ab.fmr03_valorunitario " +
                        $",ab.fmr03_valortotal " +
                        $"ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento DESC;";
                    break;
                // Same per-row reading check keyed by card, with the nozzle joined in for number
                // and product; the filter rules for "A" and "F" match the summary.
                case "A":
                case "F":
                    squery = "SELECT " +
                        $"ab.fmr03_identfid1 Id " +
                        $",ab.fmr03_bicocodigo BicoCodigo " +
                        $",fb.fmr04_numero BicoNumero " +
                        $",ab.fmr03_datamovimento DataMovimento " +
                        $",fb.fmr04_produtoid ProdutoId " +
                        $",fb.fmr04_descricao ProdutoNome " +
                        $",ab.fmr03_tipouso Status " +
                        $",LAG (ab.fmr03_bicocodigo, 1) OVER (ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento) BicoEncerranteAnterior " +
                        $",CASE " +
                        $" WHEN (ab.fmr03_encerranteincial <> (LAG (ab.fmr03_encerrantefinal, 1) OVER (ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento))) " +
                        $" THEN 1 " +
                        $" ELSE 0 " +
                        $" END EncerranteDiferente " +
                        $",ab.fmr03_encerranteincial EncerranteInicial " +
                        $",ab.fmr03_quantidade Quantidade " +
                        $",ab.fmr03_encerrantefinal EncerranteFinal " +
                        $",IIF(ab.fmr03_tipouso IS NULL, '-', ab.fmr03_tipouso) TipoUso " +
                        $",ab.fmr03_valorunitario ValorUnitario " +
                        $",ab.fmr03_valortotal ValorTotal " +
                        $"FROM fmr.fmr03_abastecimentos ab WITH(NOLOCK) " +
                        $"INNER JOIN fmr.fmr04_bicos fb WITH(NOLOCK) ON fb.fmr02_id = ab.fmr02_id AND fb.fmr04_codigo = ab.fmr03_bicocodigo " +
                        $"INNER JOIN fmr.fmr02_monitorescombustivel fm WITH(NOLOCK) ON fm.fmr02_id = ab.fmr02_id " +
                        $"INNER JOIN fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) ON fc.fmr07_id = ab.fmr03_identfid1 " +
                        $"WHERE " +
                        "fm.fmr02_id = @monitorId " +
                        $"AND CAST(ab.fmr03_datamovimento AS DATE) BETWEEN '{datainicial:yyyy-MM-dd}' AND '{datafinal:yyyy-MM-dd}' " +
                        "AND CAST(ab.fmr03_datamovimento AS TIME) BETWEEN @horaInicial AND @horaFinal " +
                        ((tipo == "A") ? " AND ab.fmr03_tipouso = 'AFR' " : ((pendentes) ? " AND ab.fmr03_tipouso IS NULL " : " ")) +
                        $" GROUP BY " +
                        $"ab.fmr03_identfid1 " +
                        $",ab.fmr03_bicocodigo " +
                        $",ab.fmr03_datamovimento " +
                        $",ab.fmr03_encerranteincial " +
                        $",fb.fmr04_numero " +
                        $",fb.fmr04_produtoid " +
                        $",fb.fmr04_descricao " +
                        $",ab.fmr03_tipouso " +
                        $",ab.fmr03_quantidade " +
                        $",ab.fmr03_encerrantefinal " +
                        $",ab.fmr03_valorunitario " +
                        $",ab.fmr03_valortotal " +
                        $"ORDER BY " +
                        $" ab.fmr03_bicocodigo ,ab.fmr03_datamovimento DESC;";
                    break;
            }

            return this.Query<AbastecimentoList>(squery, new { monitorId, horaInicial, horaFinal });
        }

        /// <summary>
        /// Passes "" as tipouso so rows with any code are included, then splices a full date-time
        /// BETWEEN filter, inclusive to the second, in front of the ORDER BY.
        /// </summary>
        public IEnumerable<AbastecimentoList> GetListaPorPeriodo(DateTime datainicial, DateTime datafinal, string monitorid, string operadorid, string bicocodigo = null)
        {
            var filter = $"AND fa.fmr03_datamovimento BETWEEN '{datainicial:yyyy/MM/dd HH:mm:ss}' AND '{datafinal:yyyy/MM/dd HH:mm:ss}' ";
            string squery = GetAbastecimentosListQuery(monitorid, operadorid, bicocodigo, "");

            var indexaddition = squery.IndexOf("ORDER");
            squery = squery.Insert(indexaddition, filter);

            return this.Query<AbastecimentoList>(squery, new { monitorid, operadorid, bicocodigos = SplitList(bicocodigo) });
        }
        /// <summary>
        /// Latest final reading, by highest id, for one nozzle on a monitor, skipping rows coded
        /// 'BFR'; ISNULL lets untagged rows through the != test. With no row the decimal default 0
        /// is returned.
        /// </summary>
        public decimal GetEncerranteFinalBico(string monitorid, string bicoid)
        {
            string squery = "SELECT fa.fmr03_encerrantefinal FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) WHERE fa.fmr02_id = @monitorid AND fa.fmr03_bicocodigo = @bicoid AND ISNULL(fa.fmr03_tipouso, '') != 'BFR' ORDER BY fa.fmr03_Id DESC";

            return this.QueryFirstOrDefault<decimal>(squery, new { monitorid, bicoid });
        }

        /// <summary>
        /// Runs five queries for one nozzle over a period. Four of them fill the slots of a shared
        /// template: {0} is the select list, {1} an extra filter, {2} the date operator, {3} its
        /// operand and {4} the ordering. The doubled braces in the interpolated string leave
        /// literal {0} to {4} for String.Format.
        /// </summary>
        public EncerranteInfo GetEncerrantesPorPeriodo(QueryParams queryparams)
        {
            EncerranteInfo encerranteInfo = new EncerranteInfo()
            {
                Bico = queryparams.BicoId,
            };

            var parametros = new { monitorid = queryparams.MonitorId, bicoid = queryparams.BicoId };

            string qbase = $"SELECT {{0}} FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) WHERE " +
                "fa.fmr02_id = @monitorid AND fa.fmr03_bicocodigo = @bicoid " +
                $"{{1}} AND fa.fmr03_datamovimento {{2}} {{3}} {{4}}";

            // Opening reading: final reading of the highest-id row dated at or before the start,
            // of any code, including 'BFR'; 0 when none exists.
            encerranteInfo.Abertura = this.QueryFirstOrDefault<decimal>(
                String.Format(qbase,
                    "TOP(1) fa.fmr03_encerrantefinal",
                    "",
                    "<=",
                    $"'{queryparams.DataInicial:yyyy/MM/dd HH:mm:ss}'",
                    "ORDER BY fa.fmr03_Id DESC"
                    ),
                parametros
                );

            // Closing reading: same lookup at or before the end, but skipping 'BFR' rows.
            encerranteInfo.Fechamento = this.QueryFirstOrDefault<decimal>(
                String.Format(qbase,
                    "TOP(1)  fa.fmr03_encerrantefinal",
                    $"AND ISNULL(fa.fmr03_tipouso, '') <> 'BFR' ",
                    "<=",
                    $"'{queryparams.DataFinal:yyyy/MM/dd HH:mm:ss}'",
                    "ORDER BY fa.fmr03_Id DESC"
                    ),
                parametros
                );

            // Sum of quantities coded 'AFR' within the inclusive period; ISNULL turns an empty sum
            // into 0.
            encerranteInfo.Afericao = this.QueryFirstOrDefault<decimal>(
                String.Format(qbase,
                    "ISNULL (SUM (fa.fmr03_quantidade), 0)",
                    "AND fa.fmr03_tipouso = 'AFR' ",
                    "BETWEEN",
                    $"'{queryparams.DataInicial:yyyy/MM/dd HH:mm:ss}' AND '{queryparams.DataFinal:yyyy/MM/dd HH:mm:ss}'",
                    ""
                    ),
                parametros
                );


            // Total value of every non-'BFR' row in the period, used only for VPL.
            var totalvenda = this.QueryFirstOrDefault<decimal>(
                String.Format(qbase,
                    "ISNULL(SUM(fa.fmr03_valortotal), 0)",
                    $"AND ISNULL(fa.fmr03_tipouso, '') <> 'BFR' ",
                    "BETWEEN",
                    $"'{queryparams.DataInicial:yyyy/MM/dd HH:mm:ss}' AND '{queryparams.DataFinal:yyyy/MM/dd HH:mm:ss}'",
                    ""
                    ),
                parametros
                );
            // VPL is set only when there were sales, as value per unit of reading moved, rounded
            // to 4 places. Example: Abertura 1000, Fechamento 1100 and totalvenda 550 give 5.5;
            // otherwise VPL keeps its default.
            if (totalvenda > 0)
            {
                encerranteInfo.VPL = Math.Round((totalvenda) / (encerranteInfo.Fechamento - encerranteInfo.Abertura), 4);
            }

            // Volume already assigned: quantities of rows in the period that have both a tipouso
            // and a vinculoinfo.
            string query2 = $"SELECT ISNULL(SUM (fa.fmr03_quantidade), 0) FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) " +
                "WHERE fa.fmr02_id = @monitorid AND fa.fmr03_bicocodigo = @bicoid " +
                $"AND fa.fmr03_datamovimento >= '{queryparams.DataInicial:yyyy/MM/dd HH:mm:ss}' " +
                $"AND fa.fmr03_datamovimento <= '{queryparams.DataFinal:yyyy/MM/dd HH:mm:ss}' " +
                $"AND fa.fmr03_tipouso IS NOT NULL AND fa.fmr03_vinculoinfo IS NOT NULL;";


            encerranteInfo.VolumeBaixado = this.QueryFirstOrDefault<decimal>(query2, parametros);
            // Unassigned volume is the meter movement minus the assigned part. Example: 1000 to
            // 1100 with 80 assigned gives 20.
            encerranteInfo.VolumeDiferenca = encerranteInfo.Fechamento - encerranteInfo.Abertura - encerranteInfo.VolumeBaixado;

            return encerranteInfo;
        }

        /// <summary>
        /// Returns the StrFull values of pending rows, or null rather than an empty sequence when
        /// there are none, so callers must check for null. The Select is lazy over the query
        /// result.
        /// </summary>
        public IEnumerable<string> GetStrFullPendentes(string monitorid, string operadorid, string bicocodigo = null)
        {
            string squery = GetAbastecimentosListQuery(monitorid, operadorid, bicocodigo);
            IEnumerable<AbastecimentoList> abastecimentos = this.Query<AbastecimentoList>(squery, new { monitorid, operadorid, bicocodigos = SplitList(bicocodigo) });

            if (abastecimentos.Any())
            {
                return abastecimentos.Select(x => x.StrFull);
            }

            return null;
        }

        /// <summary>
        /// Sums values of rows coded 'VND' or untagged for one monitor and for cards of one
        /// operator between two bounds. The format keeps only minutes, so a fechamento of 10:30:45
        /// bounds at 10:30:00.
        /// </summary>
        public decimal GetTotalVendaBico(Guid monitorid, DateTime abertura, DateTime fechamento, Guid operadorid)
        {
            string query = $"SELECT ISNULL(SUM (fa.fmr03_valortotal), 0) FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) " +
                $"INNER JOIN fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) ON fc.fmr07_id = fa.fmr03_identfid1 " +
                $"WHERE " +
                $"fa.fmr02_id = '{monitorid}' " +
                $"AND (fa.fmr03_tipouso = 'VND' OR fa.fmr03_tipouso IS NULL) " +
                $"AND fa.fmr03_datamovimento >= '{abertura:yyyy/MM/dd HH:mm}' " +
                $"AND fa.fmr03_datamovimento <= '{fechamento:yyyy/MM/dd HH:mm}' " +
                $"AND fc.fmr07_funcionarioid = '{operadorid}'";

            return this.QueryFirstOrDefault<decimal>(query);
        }

        /// <summary>
        /// True when the operator's cards have a 'PRE' row linked to a vinculoinfo other than
        /// clienteid; no such row yields false. Rows with NULL vinculoinfo never satisfy != and are
        /// not counted.
        /// </summary>
        public bool HasOutrosPendentes(int clienteid, string operadorid)
        {
            string squery = $"SELECT fa.fmr03_id FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) " +
                $"INNER JOIN fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) ON fa.fmr03_identfid1 = fc.fmr07_id " +
                "WHERE fa.fmr03_tipouso = 'PRE' AND fc.fmr07_funcionarioid LIKE @operadorid " +
                $"AND fa.fmr03_vinculoinfo != '{clienteid}';";

            return this.QueryFirstOrDefault<bool>(squery, new { operadorid });
        }

        /// <summary>
        /// Resets every 'PRE' row on any card whose funcionarioid matches operadorid by LIKE, on
        /// all monitors, since no monitor filter is applied. Always returns true.
        /// </summary>
        public bool LiberaAbastecimentosOperador(string operadorid)
        {
            string squery = $"UPDATE fmr.fmr03_abastecimentos SET fmr03_tipouso = NULL" +
                $"    ,fmr03_vinculoinfo = NULL " +
                $"WHERE fmr03_tipouso = 'PRE' " +
                $"AND fmr03_identfid1 IN (" +
                $"SELECT fc.fmr07_id " +
                "FROM fmr.fmr07_cartoesidentfid fc WHERE fc.fmr07_funcionarioid LIKE @operadorid);";

            this.ExecuteSqlCommand(squery, CommandType.Text, new DynamicParameters(new { operadorid }));
            return true;
        }

        /// <summary>
        /// ids here are vinculoinfo values, not row ids; every row linked to one of them is reset
        /// whatever its code. Null or empty input skips the update and still returns true.
        /// </summary>
        public bool LiberaAbastecimentoPorIdsCancelamento(string ids)
        {
            if (!String.IsNullOrEmpty(ids))
            {
                string squery = $"UPDATE fmr.fmr03_abastecimentos SET " +
                                $"fmr03_tipouso = NULL " +
                                $", fmr03_vinculoinfo = NULL " +
                                "WHERE fmr03_vinculoinfo IN @vinculos ";

                this.ExecuteSqlCommand(squery, CommandType.Text, new DynamicParameters(new { vinculos = SplitList(ids) }));
            }

            return true;
        }

        /// <summary>
        /// Resets every row with this vinculoinfo regardless of tipouso; a null vinculo compares
        /// with = and so matches no row.
        /// </summary>
        public bool LiberaAbastecimentoPorVinculo(string vinculo)
        {
            string squery = $"UPDATE fmr.fmr03_abastecimentos SET" +
                $" fmr03_tipouso = NULL , fmr03_vinculoinfo = NULL " +
                "WHERE fmr03_vinculoinfo = @vinculo ";

            this.ExecuteSqlCommand(squery, CommandType.Text, new DynamicParameters(new { vinculo }));
            return true;
        }

        /// <summary>
        /// Tags the listed rows with tipouso and vinculoinfo, where empty values write NULL, then
        /// re-reads the distinct card and monitor pairs of those rows. Each pair goes to
        /// CartaoIdentFidRepository.VerificarCartaoDesativado, and the read must come after the
        /// update so that check sees the new values. ParseIds throws on null, empty or non-numeric
        /// ids before anything is written. Returns true.
        /// </summary>
        public bool SetUsoAbastecimento(string ids, string tipouso, string vinculoinfo = null)
        {
            List<long> idlist = ParseIds(ids);
            string squery = $"UPDATE fmr.fmr03_abastecimentos SET " +
                $"{(String.IsNullOrEmpty(tipouso) ? "fmr03_tipouso = NULL " : "fmr03_tipouso = @tipouso ")}, " +
                $"{(String.IsNullOrEmpty(vinculoinfo) ? "fmr03_vinculoinfo = NULL " : "fmr03_vinculoinfo = @vinculoinfo ")}" +
                "WHERE fmr03_id IN @idlist ";


            this.ExecuteSqlCommand(squery, CommandType.Text, new DynamicParameters(new { tipouso, vinculoinfo, idlist }));


            string getInfo = $"SELECT DISTINCT fa.fmr03_identfid1 CartIdent " +
                $",fa.fmr02_id MonitorId " +
                $"FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) " +
                "WHERE fa.fmr03_id IN @idlist";
            // Dapper fills value tuples by column position, so CartIdent must stay the first
            // selected column and MonitorId the second.
            var result = this.Query<(string CartIdent, Guid MonitorId)>(getInfo, new { idlist });

            // The card repository is disposed by the using block once every pair is checked; each
            // call receives the card id plus a one-element array holding its pair.
            using (CartaoIdentFidRepository cartaoIdentFidRepository = new CartaoIdentFidRepository())
            {
                foreach (var item in result)
                {
                    cartaoIdentFidRepository.VerificarCartaoDesativado(item.CartIdent, new[] { item });
                }
                return true;
            }

            
        }


        /// <summary>
        /// Counts the card's open rows, with tipouso and vinculoinfo both NULL, reads its allowed
        /// count and stores the deactivation flag computed from both. A limit of 0, which is also
        /// what a missing card returns, means no limit. Example with limit 3: 2 open gives flag 0
        /// and true; 3 gives flag 1 and true; 4 gives flag 1 and false.
        /// </summary>
        public bool VerificarQuantidadeAbastecimentosPermitidas(string identfid)
        {
            int qtdAbastecimentos = this.QueryFirstOrDefault<int>("SELECT COUNT(fa.fmr03_id) AbsAbertos FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) WHERE fa.fmr03_identfid1 = @identfid AND fa.fmr03_tipouso IS NULL AND fa.fmr03_vinculoinfo IS NULL;", new { identfid }); ;
            int qtdPermitida = this.QueryFirstOrDefault<int>("SELECT fc.fmr07_qtdeabastecimentoaberto QtdPermitida FROM fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) WHERE fc.fmr07_id = @identfid;", new { identfid });

            // The flag is computed in C# and written as a literal 0 or 1 inside a nested
            // interpolated string; only the card id is a parameter.
            this.ExecuteSqlCommand($"UPDATE fmr.fmr07_cartoesidentfid SET {$"fmr07_desativado = {(qtdAbastecimentos >= qtdPermitida && qtdPermitida > 0 ? 1 : 0)} "}WHERE fmr07_id = @identfid;", CommandType.Text, new DynamicParameters(new { identfid }));

            return qtdAbastecimentos <= qtdPermitida || qtdPermitida == 0;
        }


        #region Asyncs

        /// <summary>
        /// Runs the synchronous detail query on a thread-pool thread, mapping QueryParams fields
        /// onto its arguments, such as HorarioInicial to horaInicial; no cancellation is passed.
        /// </summary>
        public async Task<IEnumerable<AbastecimentoList>> GetGestaoAbastecimentosDetalhesList(QueryParams queryparams)
        {
            var result = await Task.Run(() => { 
                return GetGestaoAbastecimentosDetalhesList(
                    queryparams.DataInicial,
                    queryparams.DataFinal,
                    queryparams.HorarioInicial,
                    queryparams.HorarioFinal,
                    queryparams.MonitorId,
                    queryparams.Tipo,
                    queryparams.Pendentes
                    );
            });

            return result;
        }


        /// <summary>
        /// Same thread-pool wrapper for the summary query, with the same field mapping.
        /// </summary>
        public async Task<IEnumerable<AbastecimentoList>> GetGestaoAbastecimentosList(QueryParams queryparams)
        {
            var result = await Task.Run(() =>
            {
                return GetGestaoAbastecimentosList(
                    queryparams.DataInicial,
                    queryparams.DataFinal,
                    queryparams.HorarioInicial,
                    queryparams.HorarioFinal,
                    queryparams.MonitorId,
                    queryparams.Tipo,
                    queryparams.Pendentes
                    );

            });

            return result;
        }

        /// <summary>
        /// BicoId is passed as the nozzle-code argument, so it may hold a comma list.
        /// </summary>
        public async Task<IEnumerable<AbastecimentoList>> GetListaPorPeriodoAsync(QueryParams queryparams)
        {
            var result = await Task.Run(() =>
            {
                return GetListaPorPeriodo(
                   queryparams.DataInicial,
                   queryparams.DataFinal,
                   queryparams.MonitorId,
                   queryparams.OperadorId,
                   queryparams.BicoId);
            });
            
            return result;
        }

        /// <summary>
        /// Thread-pool wrapper around GetEncerrantesPorPeriodo; the QueryParams object is passed
        /// through unchanged.
        /// </summary>
        public async Task<EncerranteInfo> GetEncerrantesPorPeriodoAsync(QueryParams queryparams)
        {
            var result = await Task.Run(() =>
            {
                return GetEncerrantesPorPeriodo(queryparams);
            });

            return result;
        }
        /// <summary>
        /// Thread-pool wrapper that resets by VinculoInfo; the result is always true.
        /// </summary>
        public async Task<bool> LiberaAbastecimentoPorVinculo(QueryParams queryparams)
        {
            var result = await Task.Run(() =>
            {
                return LiberaAbastecimentoPorVinculo(queryparams.VinculoInfo);
            });

            return result;
        }
        #endregion
    }
}
