/*
 * Repository for units of measure: guarded deletion, a single-record lookup, a combo list of
 * active units and an OData list over the raw table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http.OData.Query;
using System.Data;


using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Cadastros.Combos;
using Dapper;

namespace FenteDex.Repository.Cadastros
{
    public class UnidadesDeMedidaRepository : RepositoryBase<UnidadeDeMedida>
    {
        public override bool Delete(string id)
        {
            // Refuses deletion while any product still references this unit id, throwing before
            // base.Delete runs.
            if (ModelContext.Produtos.Any(p => p.UnidadeMedidaId == id))
            {
                throw new Exception("Não é possível excluir, existem produtos associados a esta unidade de medida!");
            }
            return base.Delete(id);
        }

        public override dynamic Search(Guid? empresaid, params object[] keyValues)
        {
            // The key is compared as a string, exactly as given, with no parsing.
            string unidadeId = keyValues[0].ToString();

            var q = from x in ModelContext.UnidadesDeMedida
                    where x.Id == unidadeId
                    select new
                    {
                        x.Id,
                        x.Desativado,
                        x.Descricao,
                        x.Sistema
                    };

            return q.FirstOrDefault();
        }

        public List<UnidadeMedidaCombo> GetComboUnidades()
        {
            var q = from u in ModelContext.UnidadesDeMedida where !u.Desativado select u;

            // Returns null rather than an empty list when no active unit exists, so callers must
            // null-check.
            if (q.Any())
            {
                return q.Select(u => new UnidadeMedidaCombo
                 {
                     Id = u.Id,
                     Descricao = u.Descricao
                 }).ToList();

            }
            return null;
        }

        public ODataSource<UnidadeDeMedidaList> ODataList(ODataQueryOptions<UnidadeDeMedidaList> options)
        {
            // Unlike the combo, this list has no Desativado filter, so deactivated units appear
            // too.
            var query = "SELECT um.cad01_id AS Id, um.cad01_descricao AS Descricao, um.cad01_sistema AS Sistema FROM cad01_unidadesdemedida um";

            return ToODataSource<UnidadeDeMedidaList>(query, options);
        }
    }
}
