/*
 * Maps Signature with SignedInfo, SignatureValue and KeyInfo children; no namespace is declared,
 * so the elements are unqualified unless the serializer supplies one.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "Signature")]
    public class Signature
    {
        [XmlElement(ElementName = "SignedInfo")]
        public SignedInfo SignedInfo { get; set; }

        [XmlElement(ElementName = "SignatureValue")]
        public string SignatureValue { get; set; }
        
        [XmlElement(ElementName = "KeyInfo")]
        public KeyInfo KeyInfo { get; set; }
    }
}
