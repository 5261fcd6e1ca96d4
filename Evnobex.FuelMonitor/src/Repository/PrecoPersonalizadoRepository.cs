/*
 * Stores custom fuel prices per card identifier and reads them back with raw SQL. GetVPPData joins
 * the nozzle table so the result also carries the unit price scale as CasasDecimais.
 * SetPrecoAgendamento applies a scheduled price update. It deletes every custom price for the
 * product, adds one row per card identifier and returns the changed entities as JSON.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using Evnobex.FuelMonitor.EFModel;
using Evnobex.FuelMonitor.Repository.Base;
using FenteDex.Library.DataObjects.MQProxys.Monitor;

namespace Evnobex.FuelMonitor.Repository
{
    /// <summary>
    /// Repositório de acesso ao recurso de preços personalizados
    /// </summary>
    public class PrecoPersonalizadoRepository : RepositoryBase<PrecoPersonalizado>
    {
        /// <summary>
        /// Returns one identifier per custom price row of the product; duplicates are kept.
        /// </summary>
        public IEnumerable<string> GetIdentificadoresVPP(string monitorid, int produtoid)
        {
            var sql = @$"SELECT fp.fmr05_identificadorid Identificador " +
                       "FROM fmr.fmr05_precopersonalizado fp WITH(NOLOCK) " +
                      $"WHERE fp.fmr05_produtoid = {produtoid}";
            return Query<string>(sql);
        }
        /// <summary>
        /// When several nozzles share the product, the join yields one row per nozzle and only the
        /// first is returned. The result is null when the identifier has no price for the product.
        /// </summary>
        public PrecoPersonalizado GetVPPData(string identificadorid, int produtoid)
        {
            var sql =  @$"SELECT fp.fmr05_produtoid ProdutoId, " +
                              "fp.fmr05_identificadorid IdentificadorId, " +
                              "fp.fmr05_tipovalor TipoValor, " +
                              "fp.fmr05_nivel Nivel, " +
                              "fp.fmr05_valor Valor, " +
                              "fb.fmr04_escalavalorunitario CasasDecimais " +
                        "FROM fmr.fmr05_precopersonalizado fp WITH(NOLOCK) " +
                        "INNER JOIN fmr.fmr04_bicos fb WITH(NOLOCK) ON fb.fmr04_produtoid = fp.fmr05_produtoid " +
                        "WHERE fp.fmr05_identificadorid = @identificadorid " +
                       $"AND fp.fmr05_produtoid = {produtoid}";
            return QueryFirstOrDefault<PrecoPersonalizado>(sql, new { identificadorid });
        }
        
        public string SetPrecoAgendamento(Agendamento agendamento)
        {
            var ret = new List<string>();
            // A Parametro that deserializes to null ends the call with an exception before the
            // delete runs.
            var atualizacaoPreco = JsonConvert.DeserializeObject<MonitorPrecoPesonalizado>(agendamento.Parametro) ?? throw new Exception("Agendamento sem parâmetros!");

            // Deleting first makes the update a full replacement: identifiers missing from
            // ValoresInfo lose their custom price, and an empty ValoresInfo clears the product.
            ExecuteSqlCommand(@$"DELETE FROM fmr.fmr05_precopersonalizado WHERE fmr05_produtoid = {atualizacaoPreco.ProdutoId}");
            foreach (var precoproduto in atualizacaoPreco.ValoresInfo)
            {
                foreach (var idpreco in precoproduto.CartaoIdentFidId)
                {
                    // Every card in a group gets the group's TipoValor and Valor, with Nivel 0.
                    // For example, a group with two cards and a value of 5.10 adds two rows.
                    var vpp = new PrecoPersonalizado()
                    {
                        IdentificadorId = idpreco,
                        Nivel = 0,
                        ProdutoId = atualizacaoPreco.ProdutoId,
                        TipoValor = precoproduto.TipoValor,
                        Valor = precoproduto.Valor
                    };
                    AddOrUpdate(vpp);
                }               
            }
            
            // ret only ever holds this one entry, so the join with the bar character returns just
            // this JSON.
            ret.Add(JsonConvert.SerializeObject(EntitiesChanged));            
            return string.Join("|", ret);
        }
    }
}
