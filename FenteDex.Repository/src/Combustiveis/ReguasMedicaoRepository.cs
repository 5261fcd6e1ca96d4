/*
 * Stores and queries ReguaMedicao records, each tied to a company through EmpresaId and holding
 * ReguaMedicaoValores rows that pair a Leitura with Litros. Delete refuses to remove a ruler that
 * any EstoqueVolume row references, and otherwise defers to the base repository. Search,
 * CheckNameExists and the combo list read through ModelContext, while ODataList builds raw SQL
 * over a view and passes it to ToODataSource.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Combos;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.BaseModels.Estoques;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Combustiveis
{
    public class ReguasMedicaoRepository : RepositoryBase<ReguaMedicao>
    {
        public ReguasMedicaoRepository() : base(null)
        {
        }

        public override Boolean Delete(String id)
        {
            // A non-numeric id makes Convert.ToInt32 throw before any lookup.
            var reguaId = Convert.ToInt32(id);
            if (base.ModelContext.EstoqueVolume.FirstOrDefault(e => e.ReguaMedicaoId == reguaId) != null)
            {
                throw new Exception($"Não é possível excluído, regua de medição vinculada a tanque de combustível!");
            }
            else
            {
                return base.Delete(id);
            }
        }

        public override Object Search(Guid? empresaid, params Object[] keyValues)
        {
            // Only the first key value is used; a missing or non-numeric key throws.
            int reguaMedicaoId = int.Parse(keyValues[0].ToString());
            var q = from e in ModelContext.ReguasMedicao
                        where e.Id == reguaMedicaoId
                        select new
                        {
                            e.Id, e.EmpresaId, e.Descricao, e.Desativado
                            ,
                            ReguaMedicaoValores = e.ReguaMedicaoValores.Select(x => new { x.Id, x.ReguaMedicaoId, x.Leitura, x.Litros })
                        };
            // Yields null when no ruler has that Id.
            return q.FirstOrDefault();
            
        }

        public Boolean CheckNameExists(Guid empresaid, String descricao, Int32? reguaId)
        {
            // When editing, the ruler itself is excluded, so ruler 5 keeping its own Descricao is
            // not reported as a duplicate.
            if (reguaId != null)
            {
                return ModelContext.ReguasMedicao.Any(x => x.Id != reguaId && x.Descricao == descricao && x.EmpresaId == empresaid);
            }
            else
            {
                return ModelContext.ReguasMedicao.Any(x => x.Descricao == descricao && x.EmpresaId == empresaid);
            }
        }

        public List<ReguaMedicaoCombo> GetComboReguasMedicao(String empresaId)
        {
            var empresaGuid = Guid.Parse(empresaId);
            var rsQ = ModelContext.ReguasMedicao.Where(u => !u.Desativado && u.EmpresaId == empresaGuid);
            // Callers get null rather than an empty list when the company has no active rulers.
            if (rsQ.Any())
            {
                return rsQ.Select(u => new ReguaMedicaoCombo { Id = u.Id, Descricao = u.Descricao }).ToList();
            }
            return null;
        }

        public ODataSource<ReguaMedicaoList> ODataList(String empresaId, ODataQueryOptions<ReguaMedicaoList> options)
        {
            // Doubling single quotes lets the id sit inside the quoted SQL literal below.
            var safeEmpresaId = empresaId?.Replace("'", "''");
            var selectScript = $"SELECT Id,Desativado,Descricao,Empresa,EmpresaId,Desativado FROM View_List_ReguasMedicao WHERE EmpresaId = '{safeEmpresaId}'";

            return this.ToODataSource(selectScript, options);
        }   
    }
}
