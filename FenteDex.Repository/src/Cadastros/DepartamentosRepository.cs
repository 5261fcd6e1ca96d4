/*
 * Reads department records. Search projects the Id, Nome and Descricao of one row, CheckNameExists
 * looks for the same name on any other row, GetComboDepartamentos builds id-name pairs for
 * pickers, and ODataList passes a view query to the base class with the OData options.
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
    public class DepartamentosRepository : RepositoryBase<Departamento>
    {

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key counts and it is parsed as an int. A key with no matching row
            // makes FirstOrDefault return null.
            var departamentoId = Convert.ToInt32(keyValues[0].ToString());
            var query = ModelContext.Departamentos.Where(x => x.Id == departamentoId);
            return query.Select(x => new
            {
                x.Id,
                x.Nome,
                x.Descricao
            }).FirstOrDefault();
        }
        
        public bool CheckNameExists(string nome, int id)
        {
            // For example, with nome "Vendas" and id 3, the method returns true only if some row
            // other than 3 is named "Vendas".
            return ModelContext.Departamentos.Any(x => x.Id != id && x.Nome == nome);
        }
        //combo 
        public List<DepartamentoCombo> GetComboDepartamentos()
        {
            var query = ModelContext.Departamentos;
            // Because Any is checked before the projection, an empty table gives null instead of
            // an empty list.
            if (query.Any())
            {
                return query.Select(u => new DepartamentoCombo() { Id = u.Id, Nome = u.Nome }).ToList();
            }
            return null;
        }

        public ODataSource<DepartamentoList> ODataList(ODataQueryOptions<DepartamentoList> options)
        {
            var cmdText = "SELECT Id, Nome, Descricao FROM View_List_Departamentos ";
            return ToODataSource<DepartamentoList>(cmdText, options);
        }

    }
}
