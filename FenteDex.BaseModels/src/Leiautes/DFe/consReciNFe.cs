/*
 * Root consReciNFe request: versao goes out as an XML attribute, and tpAmb and nRec as child
 * elements. All are strings that stay null until the caller sets them.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "consReciNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class consReciNFe
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string versao { get; set; }

        [XmlElement("tpAmb")]
        public string tpAmb { get; set; }

        [XmlElement("nRec")]
        public string nRec { get; set; }

        #endregion Atributos
    }
}
