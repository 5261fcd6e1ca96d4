/*
 * Uses reflection to turn a request object's properties into HTTP request parts, according to the
 * ParametersEnum kind on each property's ParametersAttribute. FormatParameters builds the URL from
 * route and query properties and copies query_join properties into a header dictionary.
 * FormatPropertysFromBodyRaw clears every non-body property, so the object can be sent as the
 * body. Both read values through GetPropertyPrm, which turns a property into a name and a text
 * value, formatting dates and numbers the same way each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Miscellaneous
{
    /// <summary>
    /// Result of GetPropertyPrm: the parameter name, its formatted value, and the ParametersEnum
    /// value as an int in IdAtt.
    /// </summary>
    public class PropetyExtension
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int IdAtt { get; set; }
    }

    public static class property
    {
        /// <summary>
        /// Every readable property of T must carry ParametersAttribute, or reading its parameter
        /// throws. Route values replace "{name}" with the name in lower case: "/cob/{txid}" with
        /// Txid "abc" becomes "/cob/abc". Query values are appended without URL encoding.
        /// </summary>
        public static string FormatParameters<T>(this string value, object objeto, Dictionary<string, string> headers, bool IsDateTimeIncludeMs = false)
        {
            value += typeof(T).GetAtrParameters();

            //Peegar todos os valores no Objeto do tipo T.
            var prms = typeof(T).GetProperties().Where(a => a.GetMethod != null);
            foreach (var prm in prms)
            {
                if (objeto != null)
                {
                    //Pegar os valores da Propertys do objeto.
                    var attPrm = prm.GetCustomAttribute<ParametersAttribute>();

                    // Only route and query properties reach this switch.
                    if (new[] { ParametersEnum.route, ParametersEnum.query }.Contains(attPrm.parameter))
                    {
                        var prmValue = objeto.GetPropertyPrm<T>(prm.Name, IsDateTimeIncludeMs);
                        if (prmValue == null) continue;
                        if (string.IsNullOrEmpty(prmValue?.Value)) continue;

                        switch (attPrm.parameter)
                        {
                            case ParametersEnum.header: break;
                            case ParametersEnum.body: break;
                            case ParametersEnum.route:
                                //Troca Valores da Rota.
                                value = value.Replace("{" + prmValue.Name.ToLower() + "}", prmValue.Value);
                                break;
                            case ParametersEnum.query:
                                //Cria um Query Pararemeter para ser adicionado na URL.
                                value += (value.Contains("?") ? "&" : "?") + prmValue.Name + "=" + prmValue.Value;
                                break;
                        }
                    }
                    else if (attPrm.parameter == ParametersEnum.query_join)
                    {
                        // IsReplace false keeps underscores in header names. Dictionary.Add throws
                        // if the header name is already present.
                        var prmValue = objeto.GetPropertyPrm<T>(prm.Name, IsDateTimeIncludeMs, false);
                        if (prmValue != null)
                        {
                            if (!string.IsNullOrEmpty(prmValue?.Value))
                            {
                                //Adiciona o parâmetro nos headers.
                                if (headers == null) headers = new Dictionary<string, string>();
                                headers.Add(prmValue.Name, prmValue.Value);
                            }
                        }
                    }
                }
            }

            return value;
        }
        /// <summary>
        /// Returns null when T has no property with this name, when its value is null or prints as
        /// empty, or when the property has no ParametersAttribute. value must be an instance that
        /// has T's properties.
        /// </summary>
        public static PropetyExtension GetPropertyPrm<T>(this object value, string name, bool IsDateTimeIncludeMs = false, bool IsReplace = true)
        {
            PropetyExtension prm = null;

            PropertyInfo prop = typeof(T).GetProperty(name);

            if (!IsNullableProperty(prop, value))
            {
                ParametersAttribute parameter = prop.GetCustomAttribute<ParametersAttribute>();
                if (parameter != null)
                {
                    prm = new PropetyExtension()
                    {
                        Name = IsReplace ? prop.Name.Replace("_", ".") : prop.Name,
                        IdAtt = (int)parameter.parameter,
                        Value = string.Empty
                    };

                    var valueObj = prop.GetValue(value);
                    if (valueObj != null)
                    {
                        if (prop.PropertyType == typeof(DateTime) || prop.PropertyType == typeof(DateTime?))
                        {
                            // The value is parsed back from its current-culture text. Z and T are
                            // written literally, and the time is not converted to UTC. With
                            // IsDateTimeIncludeMs, two fractional digits are added, for example
                            // 14:30:05.12.
                            var dtTime = DateTime.Parse(valueObj.ToString());
                            prm.Value = ((IsDateTimeIncludeMs) ? dtTime.ToString("yyyy-MM-ddTHH:mm:ss.ffZ") : dtTime.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                        }
                        else if (prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(decimal?)
                            || prop.PropertyType == typeof(double) || prop.PropertyType == typeof(double?))
                        {
                            // Invariant culture keeps '.' as the decimal mark: 10.5m gives "10.5"
                            // whatever the thread culture is.
                            prm.Value = Convert.ToString(valueObj, CultureInfo.InvariantCulture);
                        }
                        else if (prop.PropertyType == typeof(bool) || prop.PropertyType == typeof(bool?))
                        {
                            // bool.ToString gives "True" or "False", with a capital first letter.
                            prm.Value = valueObj.ToString();
                        }
                        else //string and other
                        {
                            prm.Value = valueObj.ToString();
                        }
                    }
                }
            }

            return prm;
        }
        /// <summary>
        /// Despite the name, this checks the value, not the type. It is true for a missing
        /// property, a null value, or a value whose ToString is empty.
        /// </summary>
        public static bool IsNullableProperty(this PropertyInfo propertyInfo, object obj)
        {
            if (propertyInfo == null) return true;

            var value = propertyInfo.GetValue(obj, null);

            if (value == null) return true;
            if (string.IsNullOrEmpty(value.ToString())) return true;

            return false;
        }
        public static bool IsNullableEnum(this Type t)
        {
            // GetUnderlyingType returns null for non-Nullable types, so BancosEnum? gives true
            // while BancosEnum and int? give false.
            Type u = Nullable.GetUnderlyingType(t);
            return (u != null) && u.IsEnum;
        }

        /// <summary>
        /// Returns the object with all non-body parameters set to null. It returns null when no
        /// property is left with a value, so the caller can send no body. Strings are returned as
        /// they are.
        /// </summary>
        public static object FormatPropertysFromBodyRaw<T>(this object objeto, bool IsDateTimeIncludeMs = false)
        {
            var isLimpaObjeto = true;
            Func<PropertyInfo, bool> get = (a) => !(a.GetMethod == null);

            try
            {
                if (objeto.GetType() == typeof(string)) return objeto;

                var prms = typeof(T).GetProperties().Where(get);
                foreach (var prm in prms)
                {
                    var prmValue = typeof(T).GetProperty(prm.Name).GetCustomAttribute<ParametersAttribute>().parameter;
                    // Clearing happens before the emptiness check below, so cleared route, query
                    // or header values don't count as body content.
                    if (prmValue != ParametersEnum.body && objeto.GetPropertyPrm<T>(prm.Name, IsDateTimeIncludeMs, true) != null)
                        prm.SetValue(objeto, null);

                    if (isLimpaObjeto)
                        if (prm?.GetValue(objeto, null) != null)
                            isLimpaObjeto = false;
                }

                return (isLimpaObjeto) ? null : objeto;
            }
            catch
            {
                // On any exception the object is returned, possibly with some properties already
                // cleared.
                return objeto;
            }
        }
    }
}
