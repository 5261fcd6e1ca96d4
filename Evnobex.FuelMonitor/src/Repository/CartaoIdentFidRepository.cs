/*
 * Reads card rows from fmr.fmr07_cartoesidentfid and marks related agendamentos as executed.
 * VerificarCartaoDesativado ties these steps together. When the stored flag is true and fuelings
 * are given, it sends the card data to each listed monitor through
 * MonitoresRepository.IdentificadorAdd and then closes that card's agendamentos.
 */
using Dapper;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.EFLibrary.Infrastructure.Repository;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using FenteDex.Library.Helpers;
using NLog;
using Evnobex.FuelMonitor.Repository.Base;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Repository {
    public class CartaoIdentFidRepository : RepositoryBase<CartaoIdentFid> {
        #region Ctor

        public CartaoIdentFidRepository() : base() { Logger = LogManager.GetLogger(GetType().FullName); }
        #endregion

        #region Private

        #endregion

        #region Public

        /// <summary>
        /// Gives the type's default when no card has this id. Column aliases map onto
        /// IdentficadorSyncCartaoData by name.
        /// </summary>
        public IdentficadorSyncCartaoData GetDadosCartao(string identFid) {
            var sql = $@"SELECT fc.fmr07_id CartaoId , fc.fmr07_funcionarioid FuncionarioId , fc.fmr07_desativado Desativado , fc.fmr07_funcionarionome FuncionarioNome , fc.fmr07_nivel Nivel , fc.fmr07_permissao Permissao , fc.rel04_posicaomemoria PosicaoMemoria , fc.fmr07_qtdeabastecimentoaberto QtdeAbastecimentoAberto FROM fmr.fmr07_cartoesidentfid fc WITH(NOLOCK) WHERE fc.fmr07_id = @identFid";
            return QueryFirstOrDefault<IdentficadorSyncCartaoData>(sql, new { identFid });
        }

        /// <summary>
        /// A missing card reads as false, the default bool, and returns at once. Each tuple holds a
        /// card id and a monitor id. For each tuple, the card data is loaded again and the
        /// agendamentos whose parametro starts with that card id are closed. The returned value is
        /// always the stored flag.
        /// </summary>
        public bool VerificarCartaoDesativado(string identFid, IEnumerable<(string, Guid)>? abastecimentos = null) {
            var sql = $@"SELECT ci.fmr07_desativado FROM fmr.fmr07_cartoesidentfid ci WITH(NOLOCK) WHERE ci.fmr07_id = @identFid";
            var status = QueryFirstOrDefault<bool>(sql, new { identFid });
            var repo = new MonitoresRepository();
            if(!status || abastecimentos == null)
                return status;

            foreach(var abastecimento in abastecimentos) {
                repo.IdentificadorAdd(abastecimento.Item2, GetDadosCartao(abastecimento.Item1));
                UpdateIdentifidAgendamento(abastecimento.Item2, abastecimento.Item1);
                Logger.Info($"Cartão {abastecimento.Item1} reativado!\nMonitor: {abastecimento.Item2}.\n(FUNC: VerificarCartaoDesativado)");
            }
            return status;
        }

        public void UpdateIdentifidAgendamento(Guid monitorid, string identfId) {
            var resposta = $"Identifid cadastrado/alterado!\nMonitor: {monitorid}\nIdentfid: {identfId}";
            // The LIKE prefix match closes every agendamento whose parametro starts with the id,
            // on any monitor, because monitorid appears only in the resposta text. The execution
            // date is the local server time formatted into the SQL.
            var sql = $"UPDATE fmr.fmr06_agendamentos SET fmr06_dataexecucao = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}' ,fmr06_resposta = @resposta WHERE fmr06_parametro LIKE @identfId + '%' ";
            var parameters = new DynamicParameters();
            parameters.Add("resposta", resposta);
            parameters.Add("identfId", identfId);
            ExecuteSqlCommand(sql, CommandType.Text, parameters);
            Logger.Info(resposta);
        }
        #endregion
    }
}
