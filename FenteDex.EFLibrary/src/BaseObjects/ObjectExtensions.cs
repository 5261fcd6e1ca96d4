using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace FenteDex.EFLibrary.BaseObjects
{
    /// <summary>
    /// Leitura de propriedades por reflexão e conversão de valores de chave.
    /// </summary>
    public static class ObjectExtensions
    {
        public static PropertyInfo[] GetProperties(this object value) => value.GetType().GetProperties();

        public static PropertyInfo GetProperty(this object value, string name) => value.GetType().GetProperty(name);

        /// <summary>
        /// Valor da propriedade pública de nome informado; null quando o tipo não a tem.
        /// </summary>
        public static object GetPropertyValue(this object value, string name) => value.GetType().GetProperty(name)?.GetValue(value);

        /// <summary>
        /// Atributo do tipo do objeto cujo nome é name (ou nameAttribute); null se não houver.
        /// </summary>
        public static object GetCustomAttributeByName(this object value, string name)
        {
            return value.GetType().GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == name || a.GetType().Name == name + "Attribute");
        }

        /// <summary>
        /// Converte o valor (ex.: o texto de um id) para o tipo informado, aceitando Guid, enum e Nullable.
        /// </summary>
        public static object ParseValue(this object value, Type type)
        {
            if (value == null)
                return null;

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (type.IsEnum)
                return Enum.Parse(type, value.ToString(), true);

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static string StringJoin(this IEnumerable<object> values, string separator) => string.Join(separator, values);

        /// <summary>
        /// Mesmos valores, na mesma ordem.
        /// </summary>
        public static bool IsEqual(this object[] first, object[] second) => second != null && first.SequenceEqual(second);
    }
}
