/*
 * Reads the DescriptionAttribute text of an enum-like value, which must have a matching member
 * carrying the attribute, and parses a string into an enum ignoring case.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace FenteDex.Library.Extensions
{
    public static class GenericExtensions
    {
        public static string GetDescription(this object value)
            => System.Reflection.CustomAttributeExtensions.GetCustomAttribute<DescriptionAttribute>(value.GetType().GetMember(value.ToString()).First()).Description;

        public static T ParseEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
