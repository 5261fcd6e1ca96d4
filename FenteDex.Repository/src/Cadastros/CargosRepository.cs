/*
 * Reads job-position records for forms, pickers and grids. Search returns the fields of one record
 * by numeric key, CheckNameExists checks whether a name is already used, GetComboCargos builds
 * id-name pairs, and ODataList passes a fixed view query to the base class with the caller's OData
 * options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Net.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Combos;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Cadastros
{
    public class CargosRepository : RepositoryBase<Cargo>
    {

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is used: it is turned into text and then an int, so 7 and "7"
            // both work. An empty array or a non-numeric key throws, and empresaid is ignored.
            var cargoId = Convert.ToInt32(keyValues[0].ToString());
            var query = ModelContext.Cargos.Where(x => x.Id == cargoId);
            return query.Select(x => new
            {
                x.Id,
                x.Caixeiro,
                x.Cobrador,
                x.Entregador,
                x.Gerente,
                x.Nome,
                x.Vendedor
            }).FirstOrDefault();
        }


        public bool CheckNameExists(string nome, int id)
        {
            // Leaving out the given id lets an edit keep its own name; a new record passes an id
            // that no row has, so any match counts.
            return ModelContext.Cargos.Any(x => x.Id != id && x.Nome == nome);
        }
        //combo 
        public List<CargoCombo> GetComboCargos()
        {
            var query = ModelContext.Cargos;
            // Callers get null rather than an empty list when the table has no rows.
            if (query.Any())
            {
                return query.Select(u => new CargoCombo() { Id = u.Id, Nome = u.Nome }).ToList();

            }
            return null;
        }

        //list
        public ODataSource<CargoList> ODataList(ODataQueryOptions<CargoList> options)
        {
            var cmdText = "SELECT Id, Caixeiro, Cobrador, Entregador,Gerente, Nome, Vendedor FROM View_List_Cargos ";
            return ToODataSource<CargoList>(cmdText, options);
        }
    }
}
