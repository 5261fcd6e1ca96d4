/*
 * Combines a tcIdentificacaoIntermediario with the RazaoSocial and CodigoMunicpio strings.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDadosIntermediario
    {
        public tcIdentificacaoIntermediario IdentificacaoIntermediario { get; set; }

        public string RazaoSocial { get; set; }
        /// <summary>
        /// The XML element is named CodigoMunicipio even though the property is CodigoMunicpio, so
        /// renaming the property does not change the element.
        /// </summary>
        [XmlElement("CodigoMunicipio")]
        public string CodigoMunicpio { get; set; }
    }
}
