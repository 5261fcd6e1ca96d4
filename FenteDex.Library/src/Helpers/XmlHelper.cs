/*
 * Serializes objects to compact UTF-8 XML strings and deserializes them back with XmlSerializer.
 * Both DoSerializer overloads write through an XmlTextWriter with Encoding.UTF8, which emits a
 * byte-order mark; decoding keeps it as a leading character, so the first character is dropped
 * whenever it is not "<". One overload takes a list of prefix and namespace pairs, the other a
 * single default namespace.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.Helpers
{
    public static class XmlHelper
    {
        public static string DoSerializer(object objectclass, System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, string>> namespaces)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(memoryStream, Encoding.UTF8))
                {
                    var serializer = new XmlSerializer(objectclass.GetType());
                    var ns = new XmlSerializerNamespaces();
                    // Formatting.None writes no indentation or line breaks between elements.
                    writer.Formatting = Formatting.None;
                    foreach (var ss in namespaces)
                        ns.Add(ss.Key, ss.Value);
                    serializer.Serialize(writer, objectclass, ns);
                    string s = ((MemoryStream)writer.BaseStream).ToArray().UTF8ToString();
                    // Strips the byte-order mark so the returned text starts at the first "<".
                    return s.Substring(0, 1) != "<" ? s.Substring(1) : s;
                }
            }
        }
        public static string DoSerializer(object objectclass, string Namespace)
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xmlSerializer = new XmlSerializer(objectclass.GetType(), Namespace);
            XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            xmlWriter.Formatting = Formatting.None;
            // The namespace serves both as the serializer's default and under the empty prefix, so
            // elements carry it as an unprefixed xmlns.
            namespaces.Add(string.Empty, Namespace);
            xmlSerializer.Serialize(xmlWriter, objectclass, namespaces);
            string xml = memoryStream.ToArray().UTF8ToString();
            if (xml.Substring(0, 1) == "<")
                return xml;
            return xml.Substring(1);
        }

        /// <summary>
        /// Trims the local name before building the qualified name.
        /// </summary>
        public static XName GetXName(this string value, string Namespace) => XName.Get(value.Trim(), Namespace);

        public static T UnSerializer<T>(string xml) where T : class
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // The "as T" cast yields null if the XML deserializes to another type; malformed XML
            // makes Deserialize throw InvalidOperationException.
            using (MemoryStream memoryStream = new MemoryStream(xml.ToUtf8ByteArray()))
                return xmlSerializer.Deserialize(memoryStream) as T;
        }

        public static object UnSerializer(string xml, System.Type typeobject)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeobject);
            using (MemoryStream memoryStream = new MemoryStream(xml.ToUtf8ByteArray()))
                return xmlSerializer.Deserialize(memoryStream);
        }
    }
}
