/*
 * Root consStatServ request with versao as an attribute and tpAmb, cUF and xServ as child
 * elements. All are strings left null until set, and null ones are omitted from the output.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("consStatServ", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class consStatServ
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string versao { get; set; }

        [XmlElement("tpAmb")]
        public string tpAmb { get; set; }

        [XmlElement("cUF")]
        public string cUF { get; set; }

        [XmlElement("xServ")]
        public string xServ { get; set; }

        #endregion Atributos
    }
}
