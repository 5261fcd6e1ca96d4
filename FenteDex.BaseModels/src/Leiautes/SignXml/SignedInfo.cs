/*
 * Maps SignedInfo holding CanonicalizationMethod, SignatureMethod and one Reference; because the
 * Reference property is not a collection, only one Reference is modelled.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.SignXml
{
    [XmlRoot(ElementName = "SignedInfo")]
    public class SignedInfo
    {
        [XmlElement(ElementName = "CanonicalizationMethod")]
        public CanonicalizationMethod CanonicalizationMethod { get; set; }

        [XmlElement(ElementName = "SignatureMethod")]
        public SignatureMethod SignatureMethod { get; set; }

        [XmlElement(ElementName = "Reference")]
        public Reference Reference { get; set; }
    }
}
