/*
 * Maps SignatureMethod, which has only an Algorithm attribute string.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "SignatureMethod")]
    public class SignatureMethod
    {
        [XmlAttribute(AttributeName = "Algorithm")]
        public string Algorithm { get; set; }
    }
}
