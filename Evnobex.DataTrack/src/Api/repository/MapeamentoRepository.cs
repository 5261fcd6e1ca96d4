/*
 * Reads integration mapping rows from the dtk schema with SQL queries, aliasing columns to
 * MapeamentoIntegracao properties. GetByOrdem walks the initial-load order for an integration
 * type. It uses GetCargaInicialRegistrada and GetProximaCarga to skip mappings whose load the
 * subscriber already has marked OK.
 */
using Dapper;
using System.Collections.Generic;
using Evnobex.DataTrack.EFModel;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Repository.Base;

namespace Evnobex.DataTrack.Api.repository;

/// <summary>
/// Repositório da entidade Mapeamento de integração
/// </summary>
public class MapeamentoRepository : RepositoryBase<MapeamentoIntegracao>
{
    public MapeamentoRepository() : base()
    {
        Logger = NLog.LogManager.GetLogger(GetType().FullName);
    }

    public string GetQuery()
    {
        // Ends with a space so callers can append a WHERE clause directly.
        return @"SELECT sm.sis01_id Id, sm.sis01_cargainicialordem CargaInicialOrdem, sm.sis01_integracao Integracao, sm.sis01_parametrodef ParametroDef, sm.sis01_scriptdelete ScriptDelete, sm.sis01_scriptselect ScriptSelect, sm.sis01_scriptwhereinitial ScriptWhereInitial, sm.sis01_scriptwheretrigger ScriptWhereTrigger, sm.sis01_tabelasmonitoras TabelasMonitorados, sm.sis01_tabelasstamp TabelasStamp, sm.sis01_triggerfiltro TriggerFiltro , sm.sis01_triggerfiltrosubscriber TriggerFiltroSubscriber FROM dtk.sis01_mapeamentosintegracao sm ";
    }

    public MapeamentoIntegracao GetById(string id)
    {
        string query = GetQuery();
        query += "WHERE sm.sis01_id = @id";
        return QueryFirstOrDefault<MapeamentoIntegracao>(query, new { id });
    }

    public IEnumerable<MapeamentoIntegracao> GetAllByIntegracao(string integracao)
    {
        string query = GetQuery();
        query += "WHERE sm.sis01_integracao = @integracao";
        return this.Query<MapeamentoIntegracao>(query, new { integracao });
    }

    public MapeamentoIntegracao GetByOrdem(int ordem, string subscriberid, string tipo)
    {
        bool registrado = true;
        MapeamentoIntegracao result = null;
        // Example: orders 1, 2 and 3 exist, and 1 and 2 are already OK for the subscriber.
        // Starting at 1, mapping 1 is registered, so the next order is 2, which is also
        // registered; order 3 is not, so mapping 3 is returned. When every later load is
        // registered, GetProximaCarga gives -1, and the next lookup returns null unless a mapping
        // has order -1.
        while (registrado)
        {
            string query = GetQuery();
            // ordem is an int, so it is formatted into the SQL as a number, while the type is
            // passed as a parameter.
            query += $"WHERE " +
                     $"sm.sis01_cargainicialordem = {ordem} " +
                     $"AND sm.sis01_integracao = @tipo";
            result = this.QueryFirstOrDefault<MapeamentoIntegracao>(query, new { tipo });
            if (result == null)
                break;
            registrado = GetCargaInicialRegistrada(result.Id, subscriberid);
            if (registrado)
                ordem = GetProximaCarga(ordem, tipo);
        }
        return result;
    }

    public int GetProximaCarga(int ordem, string tipo)
    {
        string query = @$"SELECT " +
                            $"sm.sis01_cargainicialordem CargaInicialOrdem " +
                       $"FROM dtk.sis01_mapeamentosintegracao sm " +
                       $"WHERE " +
                            $"sm.sis01_cargainicialordem > {ordem} " +
                            $"AND sm.sis01_integracao = @tipo " +
                       $"ORDER BY sm.sis01_cargainicialordem";
        // Takes the lowest order above the given one, or -1 when none remains.
        return this.QueryFirstOrDefault<int?>(query, new { tipo }) ?? -1;
    }

    public bool GetCargaInicialRegistrada(string mapeamentoid, string subscriberid)
    {
        var query = "SELECT rs.sis01_id FROM dtk.rel02_sis01xsis03 rs" +
                    " WHERE rs.sis01_id = @mapeamentoid AND rs.sis03_id = @subscriberid AND rs.rel02_status = 'OK';";
        // The subscriber id is upper-cased before matching, and only a relation with status OK
        // counts as registered.
        return this.QueryFirstOrDefault<string>(query, new { mapeamentoid, subscriberid = subscriberid.ToUpper() }) != null;
    }

    public string GetScriptPayload(string id)
    {
        var query = "SELECT sm.sis01_script ScriptDados FROM dtk.sis01_mapeamentosintegracao sm" +
                    " WHERE sm.sis01_id = @id;";
        return this.QueryFirstOrDefault<string>(query, new { id });
    }

}
