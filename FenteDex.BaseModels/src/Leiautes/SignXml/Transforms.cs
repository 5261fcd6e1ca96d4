/*
 * Holds Transform items as repeated direct children of Transforms, with no extra wrapper element
 * between them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "Transforms")]
    public class Transforms
    {
        [XmlElement(ElementName = "Transform")]
        public List<Transform> Transform { get; set; }
    }
}
