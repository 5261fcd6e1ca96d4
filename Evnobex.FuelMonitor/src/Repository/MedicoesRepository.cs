/*
 * Reads rows of fmr.fmr10_medicoes and stamps their sync date. GetMedicoes returns rows under an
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
    public class MedicoesRepository : RepositoryBase<Medicao> {
        #region Public

        /// <summary>
        /// filter is raw SQL placed after WHERE, and an empty filter returns every row. Aliases map
        /// the columns onto Medicao by name.
        /// </summary>
        public List<Medicao>? GetMedicoes(string filter = "") {
            string sql = "SELECT fmr10_id AS Id ,fmr10_alturaagua AS AlturaAgua ,fmr10_alturaproduto AS AlturaProduto ,fmr10_datamovimento AS DataMovimento ,fmr10_datasync AS DataSync ,fmr10_primeiraleitura AS PrimeiraLeitura ,fmr10_strfull AS StrFull ,fmr10_tanquecodigo AS TanqueCodigo ,fmr08_id AS TanqueId ,fmr10_temperatura AS Temperatura ,fmr10_volume AS Volume ,fmr10_volume20c AS Volume20c ,fmr10_volumeagua AS VolumeAgua ,fmr10_volumecomplementar AS VolumeComplementar FROM  fmr.fmr10_medicoes WITH(NOLOCK) ";
            if(!string.IsNullOrEmpty(filter))
                sql += "WHERE " + filter;

            return Query<Medicao>(sql).ToList();
        }

        /// <summary>
        /// Each id parsed from the comma list becomes one parameter in Dapper's IN expansion.
        /// Matching rows get the database server's GETDATE as their sync time.
        /// </summary>
        public void UpdateDataSync(string ids) {
            var parameters = new DynamicParameters();
            parameters.Add("ids", SplitLista(ids));
            ExecuteSqlCommand("UPDATE fmr.fmr10_medicoes SET fmr10_datasync = GETDATE() WHERE fmr10_id IN @ids", CommandType.Text, parameters);
        }

        /// <summary>
        /// Example: " '3' ,, 4 " gives 3 and 4. An item without quotes at both ends is kept as it
        /// is after trimming.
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
