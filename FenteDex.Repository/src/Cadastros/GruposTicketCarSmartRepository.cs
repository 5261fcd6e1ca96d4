/*
 * Reads ticket-car-smart groups. Search returns the Id and Nome of one group by its integer key,
 * and ODataList gives the base class a query over cad11_gruposticketcarsmart, renaming the columns
 * to Id and Nome.
 */
using System;
using System.Linq;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Lists;
using System.Web.Http.OData.Query;
using FenteDex.Library.BaseObjects;
using System.Linq.Dynamic.Core;

namespace FenteDex.Repository.Cadastros
{
    public class GruposTicketCarSmartRepository : RepositoryBase<GrupoTicketCarSmart>
    {
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Int32.Parse throws if the first key is missing or not numeric, and a valid id with
            // no matching row returns null.
            var grupoId = Int32.Parse(keyValues[0].ToString());
            var query = ModelContext.GruposTicketCarSmart.Where(e => e.Id == grupoId);
            return query.Select(e => new
            {
                e.Id,
                e.Nome
            }).FirstOrDefault();
        }

        public ODataSource<GrupoTicketCarSmartList> ODataList(ODataQueryOptions<GrupoTicketCarSmartList> options)
        {
            // The AS aliases rename the prefixed cad11 columns to Id and Nome.
            var cmdText = "SELECT cad11_ID AS Id," +
                          "cad11_nome AS Nome " +
                          "FROM cad11_gruposticketcarsmart ";
            return ToODataSource<GrupoTicketCarSmartList>(cmdText, options);
        }
    }
}
