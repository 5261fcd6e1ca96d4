/*
 * Converts values to and from JSON with Json.NET, using the invariant culture and settings that
 * drop null and default-valued properties so stored strings stay short.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Hangfire.Annotations;
using Newtonsoft.Json;

namespace Hangfire.Throttling
{
    internal static class SerializationHelper
    {
        public static string Serialize<T>([NotNull] T value)
        {
            // A null value yields a null string rather than the JSON literal null.
            if (value == null) return null;

            using (var textWriter = new StringWriter(new StringBuilder(256), CultureInfo.InvariantCulture))
            using (var jsonWriter = new JsonTextWriter(textWriter))
            {
                var serializer = JsonSerializer.Create(CreateSettings());
                serializer.Serialize(jsonWriter, value, typeof(T));

                return textWriter.ToString();
            }
        }

        public static T Deserialize<T>([CanBeNull] string value)
        {
            // A null or empty string yields default(T), which is null for reference types, instead
            // of a parse error.
            if (String.IsNullOrEmpty(value)) return default(T);

            using (var textReader = new StringReader(value))
            using (var jsonReader = new JsonTextReader(textReader))
            {
                var serializer = JsonSerializer.Create(CreateSettings());
                return serializer.Deserialize<T>(jsonReader);
            }
        }

        private static JsonSerializerSettings CreateSettings()
        {
            // A fresh settings object is built on every call.
            return new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore
            };
        }
    }
}
