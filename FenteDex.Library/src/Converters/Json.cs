using Newtonsoft.Json;
using System;

namespace FenteDex.Library.Converters
{
    /// <summary>
    /// Extensions Json para serializar para Xml / Objeto.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Transforma a string Json em Objeto.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno para o Objeto instanciado.</typeparam>
        /// <returns>Retorna ao Objeto instanciado.</returns>
        public static T Deserializejson<T>(this string values)
        {
            // Any failure, including null input, returns default(T), so callers cannot tell bad
            // JSON from a JSON null.
            try
            {
                return JsonConvert.DeserializeObject<T>(values);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Serializa o Objeto em Json.
        /// </summary>
        /// <typeparam name="T">Tipo Objeto.</typeparam>
        /// <param name="values">Objeto a ser serializado.</param>
        /// <param name="IsDateInTimeSpan">true: Colocar a data em TimeSpan; false: Colocar a data no formato ISO.</param>
        /// <returns>Retorna a string Json.</returns>
        public static string SerializeJson<T>(this T values, bool IsDateInTimeSpan = true)
        {
            try
            {
                // Dates use the Microsoft /Date(...)/ form unless false is passed for ISO 8601;
                // DateTime values are written as local time, and reference loops are skipped
                // instead of throwing.
                var settings = new JsonSerializerSettings
                {
                    DateFormatHandling = IsDateInTimeSpan ? DateFormatHandling.MicrosoftDateFormat : DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Local,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
                return JsonConvert.SerializeObject(values, settings);
            }
            catch (Exception)
            {
                // Serialization errors give an empty string, never an exception.
                return string.Empty;
            }
        }
    }
}
