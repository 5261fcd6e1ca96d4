/*
 * Reads rows of fmr.fmr09_descargas and stamps their sync date. GetDescargas returns rows under an
 * optional raw filter, and UpdateDataSync takes a comma list of ids and marks those rows as
 * synced.
 */
using Dapper;
using System.Data;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.EFLibrary.Infrastructure.Repository;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using FenteDex.Library.Helpers;
using NLog;
using Evnobex.FuelMonitor.Repository.Base;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using Evnobex.FuelMonitor.BaseModels;
using System.Linq;

namespace Evnobex.FuelMonitor.Repository {
    public class DescargasRepository : RepositoryBase<Descarga> {
        #region Ctor

        #endregion

        #region Public
        /// <summary>
        /// filter is raw SQL placed after WHERE, and an empty filter returns every row. Column
        /// aliases map onto Descarga properties by name.
        /// </summary>
        public List<Descarga>? GetDescargas(string filter = "") {
            string sql = "SELECT fmr09_id AS Id ,fmr09_alturainicial AS AlturaInicial ,fmr09_alturafinal AS AlturaFinal ,fmr09_datainicial AS DataInicial ,fmr09_datafinal AS DataFinal ,fmr09_datamovimento AS DataMovimento ,fmr09_datasync AS DataSync ,fmr09_strfull AS StrFull ,fmr09_tanquecodigo AS TanqueCodigo ,fmr08_id AS TanqueId ,fmr09_temperaturainicial AS TemperaturaInicial ,fmr09_temperaturafinal AS TemperaturaFinal ,fmr09_volume20cinicial AS Volume20cInicial ,fmr09_volume20cfinal AS Volume20cFinal ,fmr09_volumeaguainicial AS VolumeAguaInicial ,fmr09_volumeaguafinal AS VolumeAguaFinal ,fmr09_volumeinicial AS VolumeInicial ,fmr09_volumefinal AS VolumeFinal FROM fmr.fmr09_descargas WITH(NOLOCK) ";
            if(!string.IsNullOrEmpty(filter))
                sql += "WHERE " + filter;

            return Query<Descarga>(sql).ToList();
        }

        public void UpdateDataSync(string ids) {
            var parameters = new DynamicParameters();
            parameters.Add("ids", SplitLista(ids));
            ExecuteSqlCommand("UPDATE fmr.fmr09_descargas SET fmr09_datasync = GETDATE() WHERE fmr09_id IN @ids", CommandType.Text, parameters);
        }

        /// <summary>
        /// Trims each comma-separated item, strips one pair of surrounding quotes, collapses
        /// doubled inner quotes and drops blank items. For example, "'7', 8" gives 7 and 8.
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
    }
}
