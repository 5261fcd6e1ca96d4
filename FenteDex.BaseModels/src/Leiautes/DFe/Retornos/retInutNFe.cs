namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("retInutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retInutNFe
    {
        /// <summary>
        /// The property is named Dados, but the element read and written is infInut.
        /// </summary>
        [XmlElement("infInut")]
        public infInut Dados { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }
}
