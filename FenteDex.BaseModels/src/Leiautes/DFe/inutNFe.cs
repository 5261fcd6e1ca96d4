/*
 * Root inutNFe request. The public versao field is written as an attribute, and infInut is the
 * single child element, omitted while it is null.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("inutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class inutNFe
    {
        #region Atributos

        [XmlAttribute]
        public string versao;

        [XmlElement("infInut")]
        public infInut infInut { get; set; }

        #endregion Atributos
    }
}
