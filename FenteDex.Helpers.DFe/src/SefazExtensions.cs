using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace FenteDex.Helpers
{
    public static class SefazExtensions
    {
        /// <summary>
        /// Nome do elemento raiz de uma classe de leiaute: o do XmlRoot, ou o nome da classe.
        /// </summary>
        public static string ToNameRootClass(this Type type)
        {
            var root = type.GetCustomAttribute<XmlRootAttribute>();
            return string.IsNullOrEmpty(root?.ElementName) ? type.Name : root.ElementName;
        }

        /// <summary>
        /// Verdadeiro quando o valor é o padrão do seu tipo (null para classes).
        /// </summary>
        public static bool IsDefault<T>(this T value) => EqualityComparer<T>.Default.Equals(value, default(T));
    }
}
