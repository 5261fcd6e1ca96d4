/*
 * Reads a company's fuel pumps in three shapes: one pump with its nozzles by id, combo entries
 * with monitor details, and a list for OData queries. Search uses ModelContext queries. The other
 * two methods build SQL text with the company id inside quotes, doubling any single quote, and
 * pass it to the base Query or ToODataSource helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.Library.BaseObjects;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis.Combos;

namespace FenteDex.Repository.Combustiveis
{
    public class BombasRepository : RepositoryBase<BombaCombustivel>
    {
        public BombasRepository() : base(null)
        {
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // The first key is read through ToString, so 7 and "7" both give 7. A non-numeric key
            // throws FormatException.
            int bombaId = int.Parse(keyValues[0].ToString());
            // IntegradoMonitor is true exactly when MonitorId has a value. Nozzles come back as
            // nested anonymous objects.
            var q = ModelContext.BombasCombustivel.Where(e => e.Id == bombaId).Select(e => new
            {
                e.Id,
                e.BombaMecanica,
                e.Desativado,
                e.EmpresaId,
                e.Fabricante,
                IntegradoMonitor = e.MonitorId.HasValue,
                e.Modelo,
                e.MonitorId,
                e.Numero,
                e.PrecosPorNiveis,
                e.Serie,
                e.TipoMedicao,
                BicosCombustivel = e.BicosCombustivel.Select(x => new
                {
                    x.Id,
                    x.BombaId,
                    x.CodigoMonitor,
                    x.ControleEncerrante,
                    x.Desativado,
                    x.Local,
                    x.Numero,
                    x.QuantidadeAfericao,
                    x.UltimoEncerrante,
                    x.ValorAbertura,
                    x.ValorFechamento,
                    x.ValorLitro_Nivel0,
                }),
            });
            // Returns null when no pump has that id.
            return q.FirstOrDefault();
        }

        public IEnumerable<BombaCombustivelCombo> GetComboBombas(string empresaid, bool incluirdesativados = false)
        {
            // For example, number 3, maker A, model M and serial S give "3 - A [Mod.: M, Série:
            // S]". The trailing space lets the optional clause be appended directly.
            string sql = $@"SELECT cb.cmb01_id Id, CONCAT(cb.cmb01_numero, ' - ', cb.cmb01_fabricante, ' [Mod.: ', cb.cmb01_modelo, ', Série: ', cb.cmb01_serie, ']') Descricao, cb.cmb01_precoporniveis PrecosPorNiveis, CASE WHEN cb.cmb09_id IS NOT NULL THEN 1 ELSE 0 END IntegradoMonitor, cm.cmb09_enderecoservico MonitorEndereco, cm.cmb09_id MonitorId FROM cmb01_bombas cb LEFT JOIN cmb09_monitores cm ON cm.cmb09_id = cb.cmb09_id WHERE cb.ent01_empresaid = '{empresaid?.Replace("'", "''")}' ";

            // By default, deactivated pumps are left out.
            if (!incluirdesativados)
            {
                sql += "AND cb.cmb01_desativado = 0";
            }

            return Query<BombaCombustivelCombo>(sql, null);
        }

        public ODataSource<BombaCombustivelList> ODataList(string empresaId, ODataQueryOptions<BombaCombustivelList> options, string auxiliar = null)
        {
            string sql = $@"SELECT Id, Fabricante, Modelo, Numero, Serie, MonitorDescricao FROM View_List_BombasCombustivel WHERE EmpresaId = '{empresaId?.Replace("'", "''")}'";
            if (!string.IsNullOrEmpty(auxiliar))
            {
                // A non-empty auxiliar is appended as an extra condition.
                sql += $"AND {auxiliar}";
            }
            return ToODataSource<BombaCombustivelList>(sql, options);
        }
    }
}
