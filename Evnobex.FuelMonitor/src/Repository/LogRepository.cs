/*
 * Reads JSON log files from the logs folder under the application base directory and checks access
 * to them. Files matching *api.json are read with shared access, wrapped into a JSON array and
 * deserialized into LogSource lists. GetAll merges every file, GetDateTimes lists the dates found
 * in file names, and GetByDateTime loads the file for one date and an optional prefix.
 * Authenticate checks a password against a date, and GenerateToken issues a one-day JWT with fixed
 * claims.
 */
using Dapper;
using System.Text;
using System.Collections;
using System.Data.SqlTypes;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.EFLibrary.Infrastructure.Repository;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using FenteDex.Library.Helpers;
using NLog;
using System.Linq;
using Evnobex.FuelMonitor.Repository.Base;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using System.IO;

namespace Evnobex.FuelMonitor.Repository
{
    public class LogRepository : RepositoryCommom
    {
        #region Private Fields

        /// <summary>
        /// Resolved from the application base directory, not from the current working directory.
        /// </summary>
        private readonly string _logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");

        #endregion Private Fields

            #region Private Methods

            /// <summary>
            /// An unreadable file gives an empty string, which becomes an empty array, so the
            /// result is an empty list rather than an exception. A null result from deserialization
            /// also becomes an empty list.
            /// </summary>
            private List<LogSource> ExtractLog(string file) {
                var content = ReadLogFileSafely(file);
                var jsonFixed = FixJson(content);

                return JsonConvert.DeserializeObject<List<LogSource>>(jsonFixed) ?? new List<LogSource>();
            }

            /// <summary>
            /// Log files hold one JSON object after another with no separator. A comma is inserted
            /// only where a closing brace is followed by CRLF and an opening brace, and brackets
            /// then wrap the whole text. For example, {a}\r\n{b} becomes [\n{a},\n{b}\n].
            /// </summary>
            private string FixJson(string rawJson)
            {
                // Corrige objetos soltos em seguida, transformando em array válido
                var fixedJson = rawJson.Replace("}\r\n{", "},\n{");
                return $"[\n{fixedJson}\n]";
            }

            private string ReadLogFileSafely(string filePath)
            {
                try
                {
                    // FileShare.ReadWrite lets the file be read while another writer still holds
                    // it open.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var sr = new StreamReader(fs))
                    {
                        return sr.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    // The error goes to the console, not to NLog, and the caller receives an empty
                    // string.
                    Console.WriteLine($"Erro ao ler o arquivo {filePath}: {ex.Message}");
                    return string.Empty;
                }
            }

            #endregion Private Methods

            #region Public Methods

            public bool Authenticate(LogAuth auth) {
                // A missing Date is set to now, which changes the caller's object. The comparison
                // uses the default string form of that date.
                auth.Date ??= DateTime.Now;

                var status = System.Diagnostics.Debugger.IsAttached
                    ? auth.Password == "1234"
                    : auth.Password.CompareSupportPassport(auth.Date.ToString());

                return status;
            }

            /// <summary>
            /// The signing key is the ASCII bytes of LogKey.Secret, so validation must use the same
            /// bytes. The token carries Name root and Role Admin, is signed with HMAC-SHA256 and
            /// expires one day after it is created, in UTC.
            /// </summary>
            public string GenerateToken()
            {
                var tokenHandler = new JwtSecurityTokenHandler();

                var key = Encoding.ASCII.GetBytes(BaseModels.Proxy.LogKey.Secret);

                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Subject = new ClaimsIdentity(new[]
                    {
                        new Claim(ClaimTypes.Name, "root"),
                        new Claim(ClaimTypes.Role, "Admin")
                    }),
                    Expires = DateTime.UtcNow.AddDays(1),
                    SigningCredentials = new SigningCredentials(
                        new SymmetricSecurityKey(key),
                        SecurityAlgorithms.HmacSha256Signature
                    )
                };

                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);
            }

            public IEnumerable<LogSource> GetAll()
            {
                if (!Directory.Exists(_logDirectory))
                {
                    return Enumerable.Empty<LogSource>().ToList();
                }

                // Each file is parsed in full and appended in the order Directory.GetFiles returns
                // the files.
                var files = Directory.GetFiles(_logDirectory, "*api.json").ToList();

                var data = new List<LogSource>();

                foreach (var file in files)
                {
                    var logs = ExtractLog(file);
                    if(logs != null)
                        data.AddRange(logs);
                }

                return data.ToArray();
            }

            /// <summary>
            /// Without a prefix, only files whose names begin with a yyyy-MM-dd date are counted.
            /// With a prefix, a name must start with the prefix and an underscore, matched without
            /// regard to case, and the first date anywhere in the name is taken. Dates that fail to
            /// parse are dropped, and repeated dates are kept.
            /// </summary>
            public IEnumerable<DateTime> GetDateTimes(string prefix = null)
            {
                if (!Directory.Exists(_logDirectory))
                    return Enumerable.Empty<DateTime>().ToList();

                var files = Directory.GetFiles(_logDirectory, "*api.json").ToList();

                var hasPrefix = !string.IsNullOrEmpty(prefix);
                var dateRegex = hasPrefix
                    ? new System.Text.RegularExpressions.Regex(@"\d{4}-\d{2}-\d{2}")
                    : new System.Text.RegularExpressions.Regex(@"^(\d{4}-\d{2}-\d{2})");

                var dateList = files
                    .Where(file =>
                    {
                        var fileName = Path.GetFileName(file);
                        return hasPrefix
                            ? fileName.StartsWith(prefix + "_", StringComparison.OrdinalIgnoreCase)
                            : dateRegex.IsMatch(fileName);
                    })
                    .Select(file =>
                    {
                        var fileName = Path.GetFileName(file);
                        var match = dateRegex.Match(fileName);
                        return match.Value;
                    })
                    .Where(dateStr => DateTime.TryParse(dateStr, out _))
                    .Select(dateStr => DateTime.Parse(dateStr))
                    .ToList();

                return dateList;
            }

            public IEnumerable<LogSource> GetByDateTime(DateTime date, string prefix = null)
            {
                // The search name is built exactly as date-api.json or prefix_date-api.json, and
                // only the first matching entry is read. When no file exists, the method returns
                // an empty sequence.
                var dateStr = date.ToString("yyyy-MM-dd");
                var hasPrefix = !string.IsNullOrEmpty(prefix);

                var searchPattern = hasPrefix
                    ? $"{prefix}_{dateStr}-api.json"
                    : $"{dateStr}-api.json";

                if (!Directory.Exists(_logDirectory))
                    return Enumerable.Empty<LogSource>();

                var file = Directory
                    .GetFileSystemEntries(_logDirectory, searchPattern)
                    .FirstOrDefault();

                if (string.IsNullOrEmpty(file))
                    return Enumerable.Empty<LogSource>();

                var data = new List<LogSource>();
                data.AddRange(ExtractLog(file));

                return data.ToArray();
            }

            #endregion Public Methods

    }
}
