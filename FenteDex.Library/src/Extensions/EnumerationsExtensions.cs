/*
 * Reads enum metadata by reflection, namely the DisplayAttribute name or short name and the
 * DescriptionAttribute text with the member name as fallback, and converts strings or integers
 * back into enum values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace FenteDex.Library.Extensions
{
    public static class EnumerationsExtensions
    {
        /// <summary>
        /// Obter o name estatico do Enum
        /// </summary>        
        public static string DisplayName(this Enum value)
        {
            // The member must carry a DisplayAttribute: GetAtt returns null without one, and
            // reading Name then throws.
            var atts = value.GetAtt<DisplayAttribute>();
            return atts.Name;
        }

        private static T GetAtt<T>(this Enum value)
        {
            var type = value.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue deve ser do tipo Enum", "enumerationValue");
            }

            // value.ToString() must name a single defined member; a combined flags value or an
            // undefined number matches no member, and indexing [0] throws.
            var memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Any() ? (T)attributes[0] : default(T);
        }

        public static T GetEnumValue<T>(string str) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new Exception("T deve ser um tipo de enumeração.");
            }
            // Parsing ignores case and falls back to default(T), the zero value, when the text
            // does not parse.
            return (Enum.TryParse(str, true, out T result)) ? result : default(T);
        }

        public static T GetEnumValue<T>(int intValue) where T : struct, IConvertible
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                throw new Exception("T deve ser um tipo de enumeração.");
            }

            // Enum.ToObject does not check that the number is a defined member.
            return (T)Enum.ToObject(type, intValue);
        }

        public static string GetEnumDescription(this Enum value)
        {
            var fi = value.GetType().GetMember(value.ToString());
            if (fi?.Length > 0)
            {
                var attributes = fi[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Count() > 0)
                    return ((DescriptionAttribute)attributes.ElementAt(0)).Description;
            }
            // Without a DescriptionAttribute the member name is returned.
            return value.ToString();
        }

        /// <summary>
        /// Valor em texto do Enum gravado no banco (a Description; o nome quando não há).
        /// </summary>
        public static string GetEnumStringValue(this Enum value) => value.GetEnumDescription();

        /// <summary>
        /// Obter o static value Key do Enum
        /// </summary>        
        public static string ValueKey(this Enum value)
        {
            var atts = value.GetAtt<DisplayAttribute>();
            // Same precondition as DisplayName: without a DisplayAttribute this throws.
            return atts.ShortName;
        }
    }
}
