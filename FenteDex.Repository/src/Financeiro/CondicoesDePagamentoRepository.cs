/*
 * Reads payment conditions through two routes: LINQ over ModelContext for the single-record lookup
 * and the existence checks, and raw SQL through the base class's Query and ToODataSource helpers
 * for the combo list and the OData list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Financeiro
{
    public class CondicoesDePagamentoRepository : RepositoryBase<CondicaoDePagamento>
    {
        public CondicoesDePagamentoRepository() : base(null)
        {
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // At least one key is required; if it does not parse as an int, condicaoId stays 0, so
            // the query looks for an Id of 0 and otherwise returns null.
            int.TryParse(keyValues[0].ToString(), out var condicaoId);
            // Semanal is derived, not stored: any non-empty DiaSemana gives true, while null or ""
            // gives false.
            return ModelContext.CondicoesDePagamentos.Where(x => x.Id == condicaoId)
                .Select(x => new
                {
                    x.Id,
                    x.Diario,
                    x.DiaSemana,
                    x.IntervaloEntreParcelas,
                    x.Nome,
                    x.PrimeiraParcela,
                    x.QuantidadeParcelas,
                    x.VendasAte,
                    Semanal = !string.IsNullOrEmpty(x.DiaSemana),
                    x.Sistema
                }).FirstOrDefault();
        }

        public bool CheckCodeExists(int codigo) =>
            ModelContext.CondicoesDePagamentos.Any(c => c.Id == codigo);

        public bool CheckNameExists(string nome) =>
            ModelContext.CondicoesDePagamentos.Any(c => c.Nome == nome);

        public List<ComboCondicaoPagamento> GetComboCondicoesDePagamento()
        {
            // With no WHERE clause, every condition row is returned.
            var sql = "SELECT cp.fin11_id AS Id, cp.fin11_nome AS Nome FROM fin11_condicoesdepagamento cp ";

            return Query<ComboCondicaoPagamento>(sql, null).ToList();
        }

        public ODataSource<CondicaoDePagamentoList> ODataList(ODataQueryOptions<CondicaoDePagamentoList> options)
        {
            // Only Id, Nome and Sistema are read from the view.
            var sql = "SELECT Id ,Nome,Sistema FROM View_List_CondicoesDePagamento";
            return ToODataSource(sql, options);
        }
    }
}
