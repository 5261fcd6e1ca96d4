/*
 * Provides a base for enumeration-like types whose instances are public static fields on a
 * subclass. Each instance is keyed either by an integer Value or, when built with the
 * code-and-name constructor, by a string Code. FindByValue records which key applies and drives
 * equality, hashing and the SQL output. GetAll finds a subclass's instances by reflection, and
 * ToSqlCaseWhen turns them into a SQL CASE expression that maps each key to its Name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


namespace FenteDex.Library.BaseObjects
{
    public abstract class Enumeration : IComparable
    {
        /// <summary>
        /// Only the code-and-name constructor clears this, so instances built with value, name and
        /// code still match by Value, and their Code plays no part in equality.
        /// </summary>
        public readonly bool FindByValue = true;
        public string Code { get; set; }
        public string Name { get; private set; }
        public int Value { get; private set; }
        protected Enumeration()
        {
        }

        protected Enumeration(string code, string name)
        {
            Code = code;
            FindByValue = false;
            Name = name;
        }
        protected Enumeration(int value, string name)
        {
            Value = value;
            Name = name;
        }

        protected Enumeration(int value, string name,string code)
        {
            Value = value;
            Name = name;
            Code = code;
        }
        public int CompareTo(object other)
        {
            // Orders by Value alone, so code-only instances, which all have Value 0, compare as
            // equal. A null or non-Enumeration argument throws.
            return Value.CompareTo(((Enumeration)other).Value);
        }

        public override bool Equals(object obj)
        {
            var otherValue = obj as Enumeration;

            if (otherValue == null)
                return false;

            // Subclasses with the same Value are never equal; code-only values compare Code, and Name is not compared.
            var typeMatches = GetType().Equals(obj.GetType());
            var valueMatches = FindByValue == otherValue.FindByValue
                && (FindByValue ? Value.Equals(otherValue.Value) : string.Equals(Code, otherValue.Code));

            return typeMatches && valueMatches;
        }

        public static IEnumerable<T> GetAll<T>() where T : Enumeration, new()
        {
            var type = typeof(T);
            // DeclaredOnly skips fields inherited from base types, and the cast below drops static
            // fields that are not of type T.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var field in fields)
            {
                // The new T only serves as the target argument, which GetValue ignores for static
                // fields.
                var instance = new T();
                var locatedValue = field.GetValue(instance) as T;

                if (locatedValue != null)
                {
                    yield return locatedValue;
                }
            }
        }
 
        public override int GetHashCode()
        {
            // Hashes the same key that Equals compares, so equal instances get equal hashes.
            return FindByValue ? Value.GetHashCode() : (Code == null ? 0 : Code.GetHashCode());
        }
        public static string ToSqlCaseWhen<T>(string field) where T : Enumeration, new()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("(CASE " + field);
            foreach (T s in Enumeration.GetAll<T>())
            {
                // Single quotes are doubled in keys and names, but the field text is inserted as
                // given. For example, Value 3 with Name Open emits WHEN '3' THEN 'Open'.
                stb.AppendLine("WHEN '" + EscapeSqlLiteral(s.FindByValue ? s.Value.ToString() : s.Code) + "' THEN '" + EscapeSqlLiteral(s.Name) + "'");
            }
            // Any key with no matching instance maps to an empty string.
            stb.AppendLine("ELSE ''");
            stb.AppendLine("END)");
            return stb.ToString();
        }
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
