/*
 * Maps one Transform element, which carries its Algorithm URI as an attribute.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "Transform")]
    public class Transform
    {
        [XmlAttribute(AttributeName = "Algorithm")]
        public string Algorithm { get; set; }
    }
}
