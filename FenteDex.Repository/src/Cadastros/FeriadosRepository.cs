/*
 * Reads holiday records. Search fetches one holiday by id, and GetFeriadosList returns only the
 * day-month values as strings, sorted by that column and optionally limited to one company.
 * ODataList builds a query for one company's holidays and passes it to the base class with the
 * OData options.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Dynamic.Core;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Lists;
using System.Web.Http.OData.Query;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Cadastros
{
    public class FeriadosRepository : RepositoryBase<Feriado>
    {
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            var feriadoId = int.Parse(keyValues[0].ToString());
            var query = ModelContext.Feriados.Where(e => e.Id == feriadoId);
            return query.Select(e => new
            {
                Id = e.Id,
                Descricao = e.Descricao,
                DiaMes = e.DiaMes,
                EmpresaId = e.EmpresaId
            }).FirstOrDefault();
        }

        public string[] GetFeriadosList(string empresaid = "")
        {
            var query = "SELECT cad07_diames FROM cad07_feriados ";
            object parameters = null;
            // A null or empty empresaid leaves out the WHERE clause, so holidays for every company
            // come back. Otherwise the value is sent as the @empresaid parameter.
            if (!string.IsNullOrEmpty(empresaid))
            {
                query += "WHERE  ent01_empresaid = @empresaid ";
                parameters = new { empresaid };
            }
            query += "ORDER BY  cad07_diames ";
            return this.Query<string>(query, parameters).ToArray();
        }

        public ODataSource<FeriadoList> ODataList(string empresaid, ODataQueryOptions<FeriadoList> options)
        {
            var cmdText =
                "SELECT cad07_id AS Id," +
                "cad07_descricao AS Descricao," +
                "cad07_diames AS DiaMes " +
                "FROM cad07_feriados " +
                "WHERE ent01_empresaid = '" + (empresaid ?? string.Empty).Replace("'", "''") + "'";

            return ToODataSource<FeriadoList>(cmdText, options);

        }
    }
}
