/*
 * Reads and creates scheduled commands (Agendamento records) for a monitor through RepositoryBase.
 * GetAgendamentosAbertos returns the pending rows of one monitor. CriaAgendamento expands one
 * AgendamentoData into one record per parameter, and each record passes through CanAgendar before
 * it is saved.
 */
using Dapper;
using System.Collections;
using System.Data.SqlTypes;
using System.Linq.Expressions;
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
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Repository {
    public class AgendamentoRepository : RepositoryBase<Agendamento> {
        #region Ctor

        public AgendamentoRepository() : base() { }

        #endregion

        #region Private

        /// <summary>
        /// Gate checked before each insert in CriaAgendamento. It returns true for every input, so
        /// no record is filtered out.
        /// </summary>
        private bool CanAgendar(Agendamento agendamento) {
            return true;
        }

        #endregion

        #region Public

        /// <summary>
        /// A row counts as open when its status is 0 and it has no execution date. Columns are
        /// aliased so Dapper maps them onto Agendamento properties by name.
        /// </summary>
        public IEnumerable<Agendamento?> GetAgendamentosAbertos(Guid monitorid) {
            string sql = $@"SELECT a.fmr06_id Id, a.fmr06_comando Comando, a.fmr06_dataexecucao DataExecucao, a.fmr06_datasolicitacao DataSolicitacao, a.fmr06_monitorcomando MonitorComando, a.fmr06_monitorid MonitorId, a.fmr06_parametro Parametro, a.fmr06_resposta Resposta, a.fmr06_status Status, a.fmr06_tentativas Tentativas, a.fmr06_valor Valor FROM fmr.fmr06_agendamentos a WHERE  a.fmr06_monitorid = '{monitorid}' AND a.fmr06_status = 0 AND a.fmr06_dataexecucao IS NULL";
            return Query<Agendamento>(sql);
        }

        /// <summary>
        /// For example, a Parametros list of three strings gives three records that share Comando,
        /// DataSolicitacao, MonitorId and Valor, and an empty list adds nothing. Status, Tentativas
        /// and DataExecucao are not set here.
        /// </summary>
        public void CriaAgendamento(AgendamentoData data) {
            foreach(string parametro in data.Parametros) {
                var agendamento = new Agendamento() {
                    Comando      = data.Comando,
                    DataSolicitacao = data.DataSolicitacao,
                    MonitorId    = data.MonitorId,
                    Parametro    = parametro,
                    Valor        = data.Valor
                };

                if(CanAgendar(agendamento))
                    AddOrUpdate(agendamento);
            }
        }

        #endregion
    }
}
