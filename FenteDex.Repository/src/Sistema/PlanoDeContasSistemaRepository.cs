/*
 * Links an account plan (fin01_id) to a type and a record in sis15_planosdecontas, and
 * tip14_planodecontas can give each type a default type. HandPlanoDeContaPadrao works through this
 * in order when a record has no plan for a type. It looks up the type's default, finds the plan
 * the application record AppId holds for that default, and saves that plan for the record under
 * the original type. SavePlanosDeContas always deletes before it inserts, so it also clears links.
 */
using Dapper;
using System.Data;
using System.Collections.Generic;
using System.Web.Http.OData.Query;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using System.Dynamic;
using FenteDex.BaseModels.Financeiro.Proxy;

namespace FenteDex.Repository.Sistema
{
    public class PlanoDeContasSistemaRepository : RepositoryBase<PlanoDeContaSistema>
    {
        public PlanoDeContasSistemaRepository() : base(null) { }

        public int? GetPlanoDeContaPadraoId(int tipoid)
        {
            // A type id of zero or less returns null without running any query.
            if(tipoid <= 0)
            {
                return null;
            }
            var query = "SELECT tp.tip14_padraoid FROM tip14_planodecontas tp WHERE " +
                       $"tp.tip14_id = {tipoid};";
            // Returns null both when the type does not exist and when its tip14_padraoid is null.
            return QueryFirstOrDefault<int?>(query);
        }

        public string GetPlanoDeContaId(int tipoid, string registroid)
        {
            // A null or empty registroid falls back to AppId, so the lookup reads the application
            // record's plan.
            if(string.IsNullOrEmpty(registroid))
            {
                registroid = AppId;
            }
            var query = "SELECT sp.fin01_id FROM sis15_planosdecontas sp WHERE " +
                       $"sp.tip14_id = {tipoid} " +
                        "AND sp.sis15_registroid = @registroid;";
            return QueryFirstOrDefault<string>(query, new { registroid });
        }

        public IEnumerable<PlanoContaXRelacionamento> GetPlanoDeContas(string entidade, string registroid) 
        {
                var query = "SELECT " +
                    "fgpdc.GrupoPC, " +
                    "fgpdc.PlanoDeContaDescricao, " +
                    "fgpdc.PlanoDeContaId, " +
                    "fgpdc.RegistroId, " +
                    "fgpdc.Sistema, " +
                    "fgpdc.TipoDescricao, " +
                    "fgpdc.TipoId " +
                    "FROM FN_GetPlanoDeContas(@entidade, @registroid) fgpdc";
            // The columns come from the database function FN_GetPlanoDeContas, filtered by entity
            // and record.
            return Query<PlanoContaXRelacionamento>(query, new { entidade, registroid }); 
        }

        public void HandPlanoDeContaPadrao(int tipoid, string registroid)
        {
            var planocontaid = GetPlanoDeContaId(tipoid, registroid);
            if (string.IsNullOrEmpty(planocontaid))
            {
                // Suppose record R has no plan for type 5, and tip14 row 5 has padraoid 2. Then
                // the plan that AppId holds for type 2 is saved for R under type 5. If any step
                // finds nothing, nothing is saved.
                var padraotipoid = GetPlanoDeContaPadraoId(tipoid);
                if (padraotipoid != null)
                {
                    planocontaid = GetPlanoDeContaId((int)padraotipoid, AppId ?? "");
                    if (!string.IsNullOrEmpty(planocontaid))
                    {
                        SavePlanosDeContas(new List<PlanoDeContaSistema>
                        {
                            new PlanoDeContaSistema
                            {
                                PlanoDeContaId = planocontaid ?? "",
                                RegistroId = registroid ?? "",
                                TipoId = tipoid
                            }
                        });
                    }
                }
            }
        }

        public void SavePlanosDeContas(List<PlanoDeContaSistema> data)
        {
            foreach (var item in data)
            {
                // The delete runs for every item. The insert only follows when the plan id, the
                // record id and the type are all set, so an item with an empty PlanoDeContaId just
                // removes the existing link.
                ExecuteSqlCommand($"DELETE FROM sis15_planosdecontas WHERE tip14_id = {item.TipoId} AND sis15_registroid = @registroid", CommandType.Text, new DynamicParameters(new { registroid = item.RegistroId }));

                if (!string.IsNullOrEmpty(item.PlanoDeContaId) && !string.IsNullOrEmpty(item.RegistroId) && item.TipoId != 0)
                {
                    AddOrUpdate(item);
                }
            }
        }
    }
}
