/*
 * Reads and updates Bico rows of a monitor in fmr.fmr04_bicos, together with related fueling and
 * custom-price rows, by passing raw SQL to the RepositoryBase query helpers. Every read filters by
 * monitor id and skips deactivated rows, and the updates use the same conditions with the Bico
 * code bound as a parameter. GetBico builds on GetBicos. GetBicoInfoVenda formats one SQL template
 * twice, once for the last sale and once for the summed sales. The update methods log through the
 * Logger set in the constructor.
 */
using Dapper;
using System.Data;
using System.Data.SqlTypes;
using System.Linq.Expressions;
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
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using static Dapper.SqlMapper;
using FenteDex.Library.DataObjects;
using System.Linq;

namespace Evnobex.FuelMonitor.Repository {
    public class BicosRepository : RepositoryBase<Bico> {
        #region Ctor
        /// <summary>
        /// The Logger is named after the concrete type, and SetFlagPrecoPersonalizado and
        /// UpdatePrecoLitro write to it.
        /// </summary>
        public BicosRepository() : base() { Logger = LogManager.GetLogger(GetType().FullName); }
        #endregion

        #region Private

        private static Bico? FromConnected(Bico value) {
            return new Bico() {
                Id                 = value.Id,
                MonitorId          = value.MonitorId,
                CodigoMonitor      = value.CodigoMonitor,
                Desativado         = value.Desativado,
                Descricao          = value.Descricao,
                Numero             = value.Numero,
                PPAtivacao         = value.PPAtivacao,
                PPAtivo            = value.PPAtivo,
                PPTimeOut          = value.PPTimeOut,
                ValorLitro_Nivel0  = value.ValorLitro_Nivel0,
                ValorLitro_Nivel1  = value.ValorLitro_Nivel1,
                ValorLitro_Nivel2  = value.ValorLitro_Nivel2,
            };
        }

        /// <summary>
        /// Turns a comma-separated list into bare values so Dapper can expand them for IN. Each
        /// item is trimmed, one pair of surrounding single quotes is removed and doubled quotes are
        /// collapsed, and blank items are dropped. For example, " 'A1', B2 ,,'O''X' " gives A1, B2
        /// and O'X, and null gives an empty list.
        /// </summary>
        private static List<string> SplitLista(string valores) {
            return (valores ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(v => v.Trim())
                .Select(v => v.Length >= 2 && v.StartsWith('\'') && v.EndsWith('\'') ? v[1..^1].Replace("''", "'") : v)
                .Where(v => v.Length > 0)
                .ToList();
        }

        #endregion

        #region Public

        public Bico? GetBico(Guid monitorid, string bicocodigo) {
            // Single quotes in the code are doubled so the code can sit inside the quoted literal
            // of the filter. FirstOrDefault gives null when no active Bico matches.
            return GetBicos(monitorid, "fmr04_codigo = '" + bicocodigo?.Replace("'", "''") + "'").FirstOrDefault();
        }

        /// <summary>
        /// When filter is not empty, it is raw SQL joined to the fixed WHERE with AND. An empty
        /// filter returns every active Bico of the monitor.
        /// </summary>
        public List<Bico> GetBicos(Guid monitorid, string filter = "") {
            string sql = $@"SELECT fmr04_id Id, fmr02_id MonitorId, fmr04_descricao Descricao, fmr04_desativado Desativado, fmr04_numero Numero, fmr04_codigo CodigoMonitor, fmr04_escalaquantidade EscalaQuantidade, fmr04_escalavalorunitario EscalaValorUnitario, fmr04_ppativacao PPAtivacao, fmr04_ppativo PPAtivo, fmr04_pptimeout PPTimeOut, fmr04_produtoid ProdutoId, fmr04_status Status, fmr04_totalquantidade TotalQuantidade, fmr04_totalvalor TotalValor, fmr04_ultimaquantidade UltimaQuantidade, fmr04_ultimovalor UltimoValor, fmr04_valor_nivel0 ValorLitro_Nivel0, fmr04_valor_nivel1 ValorLitro_Nivel1, fmr04_valor_nivel2 ValorLitro_Nivel2 FROM fmr.fmr04_bicos WITH(NOLOCK) WHERE fmr02_id = '{monitorid}' AND fmr04_desativado = 0";
            if(!string.IsNullOrEmpty(filter)) {
                sql += $@"AND {filter}";
            }

            var data = Query<Bico>(sql);
            return data.ToList();
        }

        /// <summary>
        /// One template serves two queries, because each interpolated hole emits a literal {0} to
        /// {3} that string.Format fills later. Slot 0 takes TOP(1), slots 1 and 2 wrap each column,
        /// and slot 3 takes the ORDER BY. Only fuelings with no tipouso and no vinculoinfo are
        /// counted.
        /// </summary>
        public (decimal Quantidade, decimal ValorTotal, decimal TotalQuantidade, decimal TotalValor) GetBicoInfoVenda(Guid monitorid, string bicocodigo) {
            string sql = @$"SELECT {"{0}"} {"{1}"}fa.fmr03_quantidade{"{2}"} Quantidade, {"{1}"}fa.fmr03_valortotal{"{2}"} ValorTotal FROM fmr.fmr03_abastecimentos fa WITH(NOLOCK) WHERE fa.fmr02_id = '{monitorid}' AND fa.fmr03_bicocodigo = @bicocodigo AND fa.fmr03_tipouso IS NULL AND fa.fmr03_vinculoinfo IS NULL {"{3}"}";
            // First format: the latest fueling by descending id. When no row matches,
            // QueryFirstOrDefault gives the default tuple, so Quantidade and ValorTotal read as 0.
            var info = QueryFirstOrDefault<(decimal, decimal)>(string.Format(sql, "TOP(1)", "", "", "ORDER BY fa.fmr03_id DESC"), new { bicocodigo });
            // Second format: SUM of quantity and SUM of total over every matching fueling, with no
            // TOP and no ORDER BY.
            var total = QueryFirstOrDefault<(decimal, decimal)>(string.Format(sql, "", "SUM(", ")", ""), new { bicocodigo });

            return (
                Quantidade      : info.Item1,
                ValorTotal      : info.Item2,
                TotalQuantidade : total.Item1,
                TotalValor      : total.Item2
            );
        }

        public List<PrecoPersonalizadoVenda> GetPPBicos(Guid monitorid, string bicos, string identificador) {
            string sql = $"SELECT fb.fmr04_codigo BicoCodigo, fb.fmr04_escalavalorunitario CasasDecimais, fb.fmr02_id MonitorId, fp.fmr05_nivel Nivel, fb.fmr04_valor_nivel0 PrecoVenda, fp.fmr05_valor Valor, fp.fmr05_tipovalor TipoValor FROM fmr.fmr05_precopersonalizado fp WITH(NOLOCK) INNER JOIN fmr.fmr04_bicos fb WITH(NOLOCK) ON fp.fmr05_produtoid = fb.fmr04_produtoid WHERE fmr05_identificadorid = @identificador AND fb.fmr04_desativado = 0 AND fb.fmr02_id = '{monitorid}' AND fb.fmr04_codigo IN @bicos";
            return Query<PrecoPersonalizadoVenda>(sql, new { identificador, bicos = SplitLista(bicos) }).ToList();
        }

        /// <summary>
        /// Returns null when the monitor or its Bicos list is null. Otherwise it replaces
        /// monitor.Bicos with fresh status and total rows for the listed BicoIds, ordered by code,
        /// and returns the same instance. Ids that are deactivated or not found drop out of the
        /// list.
        /// </summary>
        public MonitorInfo GetStatusBicos(MonitorInfo monitor) {
            if(monitor == null)
                return null;

            if(monitor.Bicos == null)
                return null;

            string sql = $"SELECT fb.fmr04_id BicoId, fb.fmr04_codigo BicoCodigo, fb.fmr04_status Status, fb.fmr04_totalquantidade TotalQuantidade, fb.fmr04_totalvalor TotalValor, fb.fmr04_ultimaquantidade UltimaQuantidade, fb.fmr04_ultimovalor UltimoValor FROM fmr.fmr04_bicos fb WITH(NOLOCK) WHERE fb.fmr02_id = '{monitor.Id}' AND fb.fmr04_desativado = 0 AND fb.fmr04_id IN ({string.Join(",", monitor.Bicos.OrderBy(o => o.BicoCodigo).Select(x => $"'{x.BicoId}'"))}) ORDER BY fb.fmr04_codigo ";
            monitor.Bicos = Query<BicoData>(sql).ToList();
            return monitor;
        }

        /// <summary>
        /// Writes the custom-price flag and both dates on the Bico with this code. A null date
        /// writes SQL NULL, and any other date is formatted as yyyy/MM/dd HH:mm:ss inside quotes.
        /// The statement is logged before it runs, and a confirmation is logged after it.
        /// </summary>
        public void SetFlagPrecoPersonalizado(Guid monitorid, string bico, bool value, DateTime? ativacao, DateTime? timeout = null) {
            var sql = $@"UPDATE fmr.fmr04_bicos SET " +
                $"fmr04_ppativo = {(value ? 1 : 0)} " +
                $", fmr04_ppativacao = {(ativacao == null ? "NULL" : $"'{ativacao:yyyy/MM/dd HH:mm:ss}'")} " +
                $" , fmr04_pptimeout = {(timeout == null ? "NULL" : $"'{timeout:yyyy/MM/dd HH:mm:ss}'")} " +
                $" WHERE " +
                $"fmr02_id = '{monitorid}' " +
                $"AND fmr04_desativado = 0 AND fmr04_codigo  = @bico ";

            var parameters = new DynamicParameters();
            parameters.Add("bico", bico);

            Logger.Info(sql);
            ExecuteSqlCommand(sql, CommandType.Text, parameters);
            Logger.Info($"Preço personalizado {(value ? "ativado" : "desativado")}!\nMonitor:{monitorid}\nBicos:{bico}");
        }

        /// <summary>
        /// nivel selects the column by name, so it must match an existing level column (the reads
        /// use 0, 1 and 2). The value is formatted by FormatValueDFe and placed in the SQL text.
        /// </summary>
        public void UpdatePrecoLitro(Guid monitorid, string bicocodigo, decimal value, int nivel = 0) {
            var sql = $@"UPDATE fmr.fmr04_bicos SET " +
                $"fmr04_valor_nivel{nivel} = {value.FormatValueDFe()} " +
                $"WHERE " +
                $"fmr02_id = '{monitorid}' " +
                $"AND fmr04_desativado = 0 AND fmr04_codigo = @bicocodigo ";

            var parameters = new DynamicParameters();
            parameters.Add("bicocodigo", bicocodigo);

            ExecuteSqlCommand(sql, CommandType.Text, parameters);
            Logger.Info($"Preço de venda alterado!\nMonitor:{monitorid}\nBico:{bicocodigo}");
        }
        #endregion
    }
}
