/*
 * Reads and checks fuel nozzle records (bicos) for a company, mostly with raw SQL run through the
 * base class's Query helpers, and in Search through the Entity Framework context. Most queries
 * reach the fuel product by joining nozzle to pump (bomba) for the company filter, then to volume
 * (tanque), stock and product. Each call stands alone and keeps no state between calls.
 * GetBicosByEmpresaId fills each monitor's Bicos with a second query per monitor. GetBicosPDV
 * checks the point of sale and its time-window parameters before returning the nozzles linked to
 * that parameter row.
 */
namespace FenteDex.Repository.Combustiveis
{
    using Dapper;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using System.Web.Http.OData.Query;
    using FenteDex.BaseModels.Cadastros;
    using FenteDex.BaseModels.Combustiveis;
    using FenteDex.BaseModels.Combustiveis.Combos;
    using FenteDex.BaseModels.Combustiveis.Lists;
    using FenteDex.BaseModels.Combustiveis.Proxy;
    using FenteDex.EFLibrary.BaseObjects;
    using FenteDex.Library.BaseObjects;
    using FenteDex.Library.DataObjects.MQProxys.Monitor;

    public class BicosRepository : RepositoryBase<BicoCombustivel>
    {
        public BicosRepository() : base(null)
        {
        }

        /// <summary>
        /// Parses the first key as an int, so a non-numeric key throws FormatException. Matching
        /// rows are loaded with ToList before the projection, so the null-conditional path to
        /// ProdutoId runs in memory and gives null when the nozzle has no tank or stock. Returns
        /// the anonymous object, or null when no nozzle has that Id.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            var monitorId = int.Parse(keyValues[0].ToString());
            return ModelContext.BicosCombustivel.Where(e => e.Id == monitorId).ToList().Select(e => new
            {
                e.Id,
                e.BombaId,
                e.CodigoMonitor,
                e.ControleEncerrante,
                e.Desativado,
                e.EscalaQuantidade,
                e.EscalaValorUnitario,
                e.Local,
                e.Numero,
                ProdutoId = e.Tanque?.Estoque?.ProdutoId ?? null,
                e.QuantidadeAfericao,
                e.TanqueId,
                e.UltimoEncerrante,
                e.ValorAbertura,
                e.ValorFechamento,
                e.ValorLitro_Nivel0,
                e.ValorLitro_Nivel1,
                e.ValorLitro_Nivel2
            }).FirstOrDefault();
        }

        public bool CheckValueExistsBicos(String empresaId, String bicoNumero)
        {
            // Stored nozzle numbers are compared as three-character strings, so "7" becomes "007".
            // A longer value such as "1234" is left as it is.
            bicoNumero = bicoNumero.PadLeft(3, '0');
            string sql = "SELECT * " +
                        "FROM  cmb02_bicos bc " +
                        "INNER JOIN cmb01_bombas bb ON bb.cmb01_id = bc.cmb01_id " +
                        "WHERE " +
                        "bb.ent01_empresaid = @empresaId " +
                        "AND bc.cmb02_numero = @bicoNumero " +
                        "AND bc.cmb02_desativado = 0";
            // True when at least one active nozzle with that number sits on a pump of the given
            // company.
            return Query(sql, new { empresaId, bicoNumero }).Any();
        }

        /// <summary>
        /// Filters on the tank number stored in the volume row (est09_tanquenumero), not on a
        /// volume id. Only active nozzles are returned, ordered by number, and PrecoVenda is the
        /// level-0 price per litre.
        /// </summary>
        public IEnumerable<BicoPDV> GetBicosByTanqueId(string empresaid, string tanqueId)
        {
            var sql = "SELECT cb.cmb02_id BicoId, " +
                      "cb.cmb02_numero BicoNumero, " +
                      "ev.est09_descricao Descricao , " +
                      "cb.cmb02_valorlitro_nivel0 PrecoVenda " +
                      "FROM cmb02_bicos cb " +
                      "INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id " +
                      "INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id " +
                      "INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id " +
                      "INNER JOIN prd01_produtos pp ON pp.prd01_id = ee.prd01_id " +
                      "WHERE cb.cmb02_desativado = 0 " +
                      "AND cbb.ent01_empresaid = @empresaid " +
                      "AND ev.est09_tanquenumero = @tanqueId " +
                      "ORDER BY cb.cmb02_numero ASC";
            return Query<BicoPDV>(sql, new { empresaid, tanqueId });
        }

        /// <summary>
        /// Only monitors of type 'ABS' for the company are returned, and each gets its nozzles from
        /// View_List_BicosCombustivel. With idBico at 0 or below, every nozzle of that monitor is
        /// included. With a positive idBico, only that nozzle is included, and the other monitors
        /// come back with an empty Bicos.
        /// </summary>
        public IEnumerable<BicosSync> GetBicosByEmpresaId(string empresaid, int idBico = 0)
        {
            var sqlMonitores = "SELECT CAST(cm.ent01_empresaid AS VARCHAR(38)) ClienteId, " +
                              "cm.cmb09_id MonitorId " +
                              "FROM cmb09_monitores cm " +
                              "WHERE cm.ent01_empresaid = @empresaid " +
                              " AND " +
                              "(cm.cmb09_tipo = 'ABS');";

            var monitores = Query<BicosSync>(sqlMonitores, new { empresaid });
            foreach (var monitor in monitores)
            {
                var sqlBicos = "SELECT Id, Bomba, CodigoMonitor, Desativado," +
                               "Descricao, EscalaQuantidade, EscalaValorUnitario, NumeroBico,ProdutoCodigo," +
                               "ProdutoId, " +
                               "Preco0, Preco1, Preco2, Tanque " +
                               "FROM View_List_BicosCombustivel " +
                               "WHERE EmpresaId = @empresaid " +
                               "AND MonitorId = @MonitorId ";
                // The positive-id filter is appended to the query for every monitor, so each
                // monitor's list holds either that single nozzle or nothing.
                if (idBico > 0)
                {
                    sqlBicos += $"AND (Id = {idBico})";
                }
                monitor.Bicos = Query<BicosSyncData>(sqlBicos, new { empresaid, monitor.MonitorId });
               
            }
            return monitores;
        }

        public IEnumerable<BicoPDV> GetBicosPDV(Int32 pdvid, String horarioclient)
        {
            // The point of sale supplies the company id used in the final nozzle query, so its
            // absence stops the call with an exception.
            var pdv = ModelContext.PontosDeVenda.FirstOrDefault(x => x.Id == pdvid);
            if (pdv == null)
            {
                throw new Exception("Informações do PDV não encontradas!");
            }
            // Picks a parameter row whose window holds the client time at both ends, since the
            // bounds are inclusive. For a window of 06:00 to 14:00, the client values 06:00 and
            // 14:00 both match.
            var sqlpdvparam = "SELECT cp.cad06_id Id , " +
                               "cp.cad06_desativado Desativado " +
                               "FROM cad06_pdvparametros cp " +
                               $"WHERE cp.cad05_id = {pdvid} " +
                               "AND @horarioclient >= cp.cad06_horarioinicio " +
                               "AND @horarioclient <= cp.cad06_horariofim;";
            var pdvparam = QueryFirstOrDefault<PDVParametro>(sqlpdvparam, new { horarioclient });
            if (pdvparam == null)
            {
                throw new Exception($"Ponto de venda sem parâmetros para o horário do client: {horarioclient}");
            }
            if (pdvparam.Desativado)
            {
                throw new Exception($"Ponto de venda desativado para o horário do client: {horarioclient}");
            }
            // The join to rel23_cad06xcmb02 keeps only the nozzles linked to the parameter row
            // found above. Those nozzles are further limited to pumps of the point of sale's
            // company.
            var sqlBicos = "SELECT cb.cmb02_id BicoId, cb.cmb02_numero BicoNumero, cbb.cmb01_numero Bomba, cb.cmb02_codigomonitor CodigoMonitor, ev.est09_descricao Descricao, ee.prd01_id ProdutoId, pp.prd01_descricao ProdutoDescricao, cb.cmb02_valorlitro_nivel0 PrecoVenda, ev.est09_tanquenumero Tanque, cb.cmb02_ultimoencerrante UltimoEncerrante, ev.est09_id VolumeId FROM cmb02_bicos cb INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id INNER JOIN prd01_produtos pp ON pp.prd01_id = ee.prd01_id " +
                          $"INNER JOIN rel23_cad06xcmb02 rc ON rc.cmb02_id = cb.cmb02_id AND rc.cad06_id = {pdvparam.Id}";
            sqlBicos += "WHERE " +
                        $"cbb.ent01_empresaid = '{pdv.EmpresaId}'";
            sqlBicos += " ORDER BY cb.cmb02_numero ASC";
            return Query<BicoPDV>(sqlBicos);
        }

        public ODataSource<BicoCombustivelList> GetBicosSearch(string empresaId, ODataQueryOptions<BicoCombustivelList> options, string auxiliar = null)
        {
            // The company id goes through FormatEmpresaId, so anything that is not a GUID is
            // written as Guid.Empty. The auxiliar text is appended as an extra SQL condition, and
            // ToODataSource then applies the OData options.
            var sql = "SELECT Id AS BicoId, Bomba, ClientId, MonitorCombustivel, NumeroBico, Tanque FROM View_List_BicosCombustivel WHERE EmpresaId = '" + FormatEmpresaId(empresaId) + "'";
            if (!String.IsNullOrEmpty(auxiliar))
            {
                sql += "AND " + auxiliar;
            }
            return ToODataSource<BicoCombustivelList>(sql, options);
        }

        /// <summary>
        /// CasasDecimais comes from the unit-price scale column, and MonitorEndereco is the service
        /// address of the monitor linked to the nozzle's pump. Because of the inner join, nozzles
        /// on pumps with no monitor are not returned.
        /// </summary>
        public IEnumerable<object> GetBicosPorProduto(string empresaId, Int32 produtoId, Boolean incluirdesativados = false)
        {
            var sql = "SELECT cb.cmb02_id AS Id," +
                      "cb.cmb02_numero AS Bico," +
                      "cb.cmb02_codigomonitor AS CodigoMonitor , " +
                      "cb.cmb02_escalavalorunitario CasasDecimais, " +
                      "mn.cmb09_enderecoservico AS MonitorEndereco , " +
                      "mn.cmb09_id AS MonitorId " +
                      "FROM cmb02_bicos cb " +
                      "INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id " +
                      "INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id " +
                      "INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id " +
                      "INNER JOIN prd01_produtos pp ON pp.prd01_id = ee.prd01_id " +
                      "INNER JOIN cmb09_monitores mn ON mn.cmb09_id = cbb.cmb09_id " +
                      "WHERE cbb.ent01_empresaid = @empresaId " +
                      $"AND pp.prd01_id = {produtoId} ";
            if (!incluirdesativados)
            {
                sql += "AND cb.cmb02_desativado = 0";
            }
            return Query<object>(sql, new { empresaId });
        }

        public IEnumerable<BicoCombustivelCombo> GetComboBicos(String empresaId, bool incluirdesativados = false)
        {
            // Combo entries pair the nozzle number with its fuel's product description, sorted by
            // the NumeroBico alias.
            string sql = "SELECT cb.cmb02_id Id , cb.cmb02_numero NumeroBico , " +
                         "pp.prd01_descricao Combustivel " +
                         "FROM cmb02_bicos cb " +
                         "INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id " +
                         "INNER JOIN est09_volumes ev ON ev.est09_id = cb.est09_id " +
                         "INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id " +
                         "INNER JOIN prd01_produtos pp ON pp.prd01_id = ee.prd01_id " +
                         "WHERE cbb.ent01_empresaid = @empresaId";
            if (!incluirdesativados)
            {
                sql += " AND cb.cmb02_desativado = 0";
            }
            sql += " ORDER BY NumeroBico ASC";
            return Query<BicoCombustivelCombo>(sql, new { empresaId });
        }

        public string GetNextCode(Guid empresaid)
        {
            // The SQL text is fetched by name from the model context, and its query receives
            // empresaid as a parameter.
            var sqlQuery = ModelContext.GetSelect("NextCode_Bicos");
            var nextCodigo = QueryFirstOrDefault<int>(sqlQuery, new { empresaid });
            // QueryFirstOrDefault<int> yields 0 when no row or value comes back, and that case is
            // raised to 1. A result of 0 from the query is treated the same way.
            if (nextCodigo == 0)
            {
                nextCodigo++;
            }
            // Formats to at least three digits, matching the padding in CheckValueExistsBicos: 1
            // gives "001", 42 gives "042", 1234 gives "1234".
            return nextCodigo.ToString("000");
        }

        public ODataSource<BicoCombustivelList> ODataList(string empresaId, ODataQueryOptions<BicoCombustivelList> options, string auxiliar = null)
        {
            // Same company filter and auxiliar handling as GetBicosSearch, but with the price
            // levels and product columns used by the main list.
            var sql = "SELECT Id, Bomba, Local, MonitorCombustivel, NumeroBico, Preco0,Preco1,Preco2, Tanque, ProdutoCodigo, ProdutoId FROM View_List_BicosCombustivel WHERE EmpresaId = '" + FormatEmpresaId(empresaId) + "'";
            if (!String.IsNullOrEmpty(auxiliar))
            {
                sql += "AND " + auxiliar;
            }
            return ToODataSource<BicoCombustivelList>(sql, options);
        }

        private static string FormatEmpresaId(string empresaId)
        {
            // A parsable id is rewritten in the GUID's default hyphenated form, so "{ABC...}" and
            // "ABC..." both become the same text.
            return Guid.TryParse(empresaId, out var id) ? id.ToString() : Guid.Empty.ToString();
        }
    }
}
