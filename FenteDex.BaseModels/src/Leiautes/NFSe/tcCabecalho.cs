/*
 * Holds versao as an XML attribute and versaoDados as a child element.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcCabecalho
    {
        [XmlAttribute]
        public string versao { get; set; }

        public string versaoDados { get; set; }
    }
}
