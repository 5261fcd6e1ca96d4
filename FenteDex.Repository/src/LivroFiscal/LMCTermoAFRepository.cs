/*
 * Saves LMCTermoAF records through the base repository and runs lookups scoped to a company and
 * product. AddOrUpdate adjusts the launch date range and stamps the system time and current user
 * before delegating to the base save. The helper queries run raw SQL through the base
 * QueryFirstOrDefault and ToODataSource. Most of them pass the company id as a parameter, with a
 * null id turned into an empty string, and embed the product and term ids directly as integers.
 * GetNumeroDeOrdem, GetDistribuidoras and GetNumeroDeOrdemComplemento read values from earlier
 * terms of the same product, while IsDuplicidade checks a start date against stored ranges.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.BaseModels.LivrosFiscais.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.LivroFiscal
{
    public class LMCTermoAFRepository : RepositoryBase<LMCTermoAF>
    {
        public LMCTermoAFRepository() : base(null)
        {
        }

        #region Overrides

        public override object AddOrUpdate(LMCTermoAF entity)
        {
            // The first date goes through SwitchToFirstTimeOfDay and the last through
            // SwitchToLastTimeOfDay before saving, and IsDuplicidade later compares start dates
            // against this stored last date.
            entity.DataPrimeiroLancamento = entity.DataPrimeiroLancamento.SwitchToFirstTimeOfDay();
            entity.DataUltimoLancamento = entity.DataUltimoLancamento.SwitchToLastTimeOfDay();
            // System timestamp and user are set on every save, inserts and updates alike,
            // overwriting whatever the caller sent; GetNumeroDeOrdemComplemento orders by this
            // timestamp.
            entity.DataHoraSistema = DateTime.Now;
            entity.UsuarioId = UserId.Value;

            return base.AddOrUpdate(entity);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only keyValues[0] is read, as the term id; int.Parse throws if its text is not an
            // integer, and an empty array throws before any query runs.
            int termoId = int.Parse(keyValues[0].ToString());

            // Returns an anonymous projection of the matching row rather than the entity itself.
            return ModelContext.LMCTermoAF.Where(e => e.Id == termoId)
                .Select(e => new
                {
                    e.Id,
                    e.DataHoraSistema,
                    e.DataPrimeiroLancamento,
                    e.DataUltimoLancamento,
                    e.Distribuidoras,
                    e.GalonagemMaxima,
                    e.NumeroFolhaFinal,
                    e.NumeroFolhaInicial,
                    e.NumeroOrdem,
                    e.NumeroOrdemComplemento,
                    e.Observacao,
                    e.ProdutoId,
                    e.UsuarioId,
                    e.EmpresaId
                }).FirstOrDefault();
        }

        #endregion Overrides

        #region Public

        public bool IsDuplicidade(string empresaID, int produtoID, DateTime DataInicial, int termoID)
        {
            // A term collides when another term of the same product and company ends on or after
            // the given start day, so a start on the very day a stored term ends matches through
            // <=; with termoID non-zero that term itself is excluded, so editing does not collide
            // with its own range.
            string sql = $"SELECT COUNT(*) AS Qtde FROM [lfs06_lmctermoaf] a WHERE " +
                $"(a.prd01_id = {produtoID}) AND " +
                $"(a.ent01_id = @EmpresaID) AND " +
                $"(@DataInicial <= a.lfs06_dataultimolancamento)" + (termoID == 0 ? string.Empty : $" AND (a.LFS06_ID <> {termoID})");

            // The time part of DataInicial is dropped; COUNT always yields one row, and any count
            // above zero means a collision.
            return QueryFirstOrDefault<int>(sql, new { EmpresaID = empresaID ?? string.Empty, DataInicial = DataInicial.Date }) > 0;
        }

        public string GetDistribuidoras(string empresaID, int produtoID)
        {
            // Takes the distributors from the term with the highest order number, turning a NULL
            // column into an empty string.
            string sql = $"SELECT TOP(1) ISNULL(a.lfs06_distribuidoras, '') AS Distribuidoras FROM [lfs06_lmctermoaf] a WHERE " +
                $"(a.prd01_id = {produtoID}) AND " +
                $"(a.ent01_id = @EmpresaID) ORDER BY a.lfs06_numeroordem DESC";

            return QueryFirstOrDefault<string>(sql, new { EmpresaID = empresaID ?? string.Empty });
        }

        public int GetGalonagemMaxima(string empresaID, int produtoID)
        {
            // Adds the maximum permitted quantity of every volume of every stock holding the
            // product in the company; ISNULL yields 0 when there are no volumes, since SUM over no
            // rows is NULL.
            string sql = $"SELECT ISNULL(SUM(b.est09_quantidademaximapermitida), 0) AS Qtde FROM " +
                $"[est01_estoques] a INNER JOIN [est09_volumes] b ON a.EST01_ID = b.EST01_ID WHERE " +
                $"(a.PRD01_ID = {produtoID}) AND " +
                $"(a.ENT01_EmpresaID = @EmpresaID)";

            return QueryFirstOrDefault<int>(sql, new { EmpresaID = empresaID ?? string.Empty });
        }

        public ODataSource<LMCTermoAFList> ODataList(string empresaID, System.Web.Http.OData.Query.ODataQueryOptions<LMCTermoAFList> options)
        {
            // Dates come back as preformatted text; NumeroOrdem joins order and complement, so
            // order 3 with complement A reads "3 - A" and without one just "3"; the company id is
            // embedded as a literal with single quotes doubled.
            string sql = "SELECT " +
                "a.LFS06_ID AS Id," +
                "FORMAT(a.lfs06_datahorasistema, 'dd/MM/yyyy HH:mm') AS DataHoraSistema," +
                "b.prd01_id AS ProdutoId," +
                "b.prd01_codigo AS ProdutoCodigo," +
                "b.prd01_descricao AS ProdutoNome," +
                "(CAST(a.lfs06_numeroordem AS VARCHAR) + CASE WHEN ISNULL(a.lfs06_numeroordemComplemento, '') = '' THEN '' ELSE ' - ' END + ISNULL(a.lfs06_numeroordemComplemento, '')) AS NumeroOrdem," +
                "a.lfs06_numerofolhainicial AS NumeroFolhaInicial," +
                "a.lfs06_numerofolhafinal AS NumeroFolhaFinal," +
                "FORMAT(a.lfs06_dataprimeirolancamento, 'dd/MM/yyyy HH:mm') AS DataPrimeiroLancamento," +
                "FORMAT(a.lfs06_dataultimolancamento, 'dd/MM/yyyy HH:mm') AS DataUltimoLancamento " +
                "FROM" +
                "[lfs06_lmctermoaf] a INNER JOIN [prd01_produtos] b ON a.prd01_id = b.PRD01_ID " +
                $"WHERE" +
                $"(a.ent01_id = '{empresaID?.Replace("'", "''")}') ORDER BY a.lfs06_dataprimeirolancamento DESC,b.prd01_descricao ASC,NumeroOrdem DESC";

            return ToODataSource(sql, options);
        }
        public int GetNumeroDeOrdem(string empresaID, int produtoID)
        {
            // The next order number is the highest used for this product and company plus one:
            // stored 1, 2 and 5 give 6, and no terms give 1.
            string sql = $"SELECT ISNULL(MAX(a.lfs06_numeroordem), 0) + 1 AS NumeroOrdem FROM [lfs06_lmctermoaf] a WHERE " +
                $"(a.prd01_id = {produtoID}) AND " +
                $"(a.ent01_id = @EmpresaID)";

            return QueryFirstOrDefault<int>(sql, new { EmpresaID = empresaID ?? string.Empty });
        }

        public string GetNumeroDeOrdemComplemento(string empresaID, int produtoID)
        {
            // Picks the complement of the most recently saved term by system timestamp, not by
            // order number as GetDistribuidoras does.
            string sql = $"SELECT TOP(1) ISNULL(a.lfs06_numeroordemComplemento, '') AS NumeroOrdemComplemento FROM [lfs06_lmctermoaf] a WHERE " +
                $"(a.prd01_id = {produtoID}) AND " +
                $"(a.ent01_id = @EmpresaID) ORDER BY a.lfs06_datahorasistema DESC";

            return QueryFirstOrDefault<string>(sql, new { EmpresaID = empresaID ?? string.Empty });
        }

        public LMCTermoAF GetTermoAFPorID(string id)
        {
            // Columns are aliased to LMCTermoAF property names; system time, user and company are
            // not selected, so they keep default values on the result.
            string sql = "SELECT " +
                "a.LFS06_ID AS ID," +
                "a.lfs06_dataprimeirolancamento AS DataPrimeiroLancamento," +
                "a.lfs06_dataultimolancamento AS DataUltimoLancamento," +
                "a.lfs06_distribuidoras AS Distribuidoras," +
                "a.lfs06_galonagemmaxima AS GalonagemMaxima," +
                "a.lfs06_numerofolhainicial AS NumeroFolhaInicial," +
                "a.lfs06_numerofolhafinal AS NumeroFolhaFinal," +
                "a.lfs06_numeroordem AS NumeroOrdem," +
                "a.lfs06_numeroordemComplemento AS NumeroOrdemComplemento," +
                "a.LFS06_Observacao AS Observacao," +
                "a.prd01_id AS ProdutoID " +
                $"FROM " +
                $"[lfs06_lmctermoaf] a WHERE " +
                $"(LFS06_ID = @Id)";

            // The id is sent as a string parameter, leaving SQL Server to compare it with
            // LFS06_ID.
            return QueryFirstOrDefault<LMCTermoAF>(sql, new { Id = id });
        }

        #endregion Public
    }
}
