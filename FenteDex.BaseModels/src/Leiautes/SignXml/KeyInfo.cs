/*
 * Models KeyInfo holding one X509Data, which in turn holds one X509Certificate as text; the
 * certificate string is stored as given, with no decoding.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "X509Data")]
    public class X509Data
    {
        [XmlElement(ElementName = "X509Certificate")]
        public string X509Certificate { get; set; }
    }

    [XmlRoot(ElementName = "KeyInfo")]
    public class KeyInfo
    {
        [XmlElement(ElementName = "X509Data")]
        public X509Data X509Data { get; set; }
    }
}
