/*
 * Totals block that binds the base total string and the gIBS, gCBS and gMono groups to the element
 * names given in the attributes.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    public class IBSCBSTot
    {
        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vBCIBSCBS")]
        public string BaseCalculo { get; set; }

        [XmlElement("gIBS")]
        public gIBS IBS { get; set; }

        [XmlElement("gCBS")]
        public gCBS CBS { get; set; }

        [XmlElement("gMono")]
        public gMono Monofasica { get; set; }
    }
}
