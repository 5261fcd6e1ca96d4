/*
 * Maps the CanonicalizationMethod element, whose Algorithm URI is carried as an attribute, with no
 * namespace set.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "CanonicalizationMethod")]
    public class CanonicalizationMethod
    {
        [XmlAttribute(AttributeName = "Algorithm")]
        public string Algorithm { get; set; }
    }
}
