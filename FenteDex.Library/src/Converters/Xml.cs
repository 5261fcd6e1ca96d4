using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FenteDex.Library.Converters
{
    /// <summary>
    /// Extensions Xml para serializar para Json / Objeto.
    /// </summary>
    public static class Xml
    {
        /// <summary>
        /// Transforma a string Xml em Objeto.
        /// </summary>
        /// <typeparam name="T">Tipo do retorno para o Objeto instanciado.</typeparam>
        /// <returns>Retorna ao Objeto instanciado.</returns>
        public static T DeserializeXml<T>(this string values)
        {
            // Any failure, including null input, returns default(T).
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                StringReader reader = new StringReader(values);
                return (T)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Serializa o Objeto em Xml.
        /// </summary>
        /// <typeparam name="T">Tipo Objeto.</typeparam>
        /// <param name="values">Objeto a ser serializado.</param>
        /// <returns>Retorna a string Xml.</returns>
        public static string SerializeXml<T>(this T values)
        {
            try
            {
                // Uses the runtime type, so a derived instance keeps its own members; a null value
                // throws and yields an empty string.
                XmlSerializer serializer = new XmlSerializer(values.GetType());
                using (var sww = new StringWriter())
                {
                    // Since the target is a StringWriter, the XML declaration names UTF-16.
                    using (XmlWriter writer = XmlWriter.Create(sww))
                    {
                        serializer.Serialize(writer, values);
                        return sww.ToString();
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
