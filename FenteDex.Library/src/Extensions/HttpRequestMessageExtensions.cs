using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
#if NETFRAMEWORK
using System.Net.Http;
using System.Net.Http.Headers;
#else
using Microsoft.Extensions.Primitives;
#endif

namespace FenteDex.Library.Extensions
{
    /// <summary>
    /// Leitura dos parâmetros que o front end manda nos cabeçalhos da requisição.
    /// </summary>
    public static class HttpRequestMessageExtensions
    {
#if NETFRAMEWORK
        /// <summary>
        /// Valor do cabeçalho convertido para T; default(T) quando ausente ou inválido.
        /// </summary>
        public static T TryGetValue<T>(this HttpHeaders headers, string name) =>
            headers.TryGetValues(name, out IEnumerable<string> values) ? ConvertValue<T>(values.FirstOrDefault()) : default;

        /// <summary>
        /// Token do cabeçalho Authorization (sem o "Bearer ").
        /// </summary>
        public static bool TryRetrieveToken(this HttpRequestMessage request, out string token)
        {
            token = null;
            var auth = request.Headers.Authorization;
            if (auth == null)
                return false;
            token = string.IsNullOrWhiteSpace(auth.Parameter) ? auth.Scheme : auth.Parameter;
            return !string.IsNullOrWhiteSpace(token);
        }
#else
        /// <summary>
        /// Valor do cabeçalho convertido para T; default(T) quando ausente ou inválido.
        /// </summary>
        public static T TryGetValue<T>(this IDictionary<string, StringValues> headers, string name) =>
            headers.TryGetValue(name, out StringValues values) ? ConvertValue<T>(values.FirstOrDefault()) : default;
#endif

        private static T ConvertValue<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type == typeof(string))
                    return (T)(object)value;
                if (type == typeof(DateTime))
                    return (T)(object)(value.ToDateTime() ?? throw new FormatException());
                if (type == typeof(decimal) || type == typeof(double))
                    return (T)Convert.ChangeType(value.ToDecimal(), type, CultureInfo.InvariantCulture);
                return (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
