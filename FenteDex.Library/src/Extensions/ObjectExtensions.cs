using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FenteDex.Library.Extensions
{
    public static class ObjectExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (var item in values)
                action(item);
        }

        /// <summary>
        /// ForEach com a posição do item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> values, Action<T, int> action)
        {
            // The index starts at 0 and follows enumeration order.
            int i = 0;
            foreach (var item in values)
                action(item, i++);
        }

        public static void RemoveWhere<T>(this ICollection<T> values, Func<T, bool> predicate)
        {
            // ToList captures the matches first, because removing items while enumerating the
            // collection itself would throw.
            foreach (var item in values.Where(predicate).ToList())
                values.Remove(item);
        }

        public static string ToBase64String(this byte[] value) => Convert.ToBase64String(value);

        /// <summary>
        /// True only for Nullable&lt;T&gt; value types; reference-typed properties give false even
        /// when they accept null.
        /// </summary>
        public static bool IsNullableProperty(this PropertyInfo property) => Nullable.GetUnderlyingType(property.PropertyType) != null;

        /// <summary>
        /// O XML com a declaração.
        /// </summary>
        public static string GetXMLAsString(this XDocument document) =>
            (document.Declaration != null ? document.Declaration + Environment.NewLine : string.Empty) + document.ToString();

        /// <summary>
        /// Content-Type do SOAP 1.2 com o charset e a action.
        /// </summary>
        public static void ComposeContentType(this HttpWebRequest request, string contentType, Encoding encoding, string action) =>
            request.ContentType = $"{contentType};charset={encoding.WebName};action=\"{action}\"";
    }
}
