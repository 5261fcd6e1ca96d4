/*
 * Root consSitNFe request: Versao is written as the versao attribute, and tpAmb, xServ and chNFe
 * as child elements. Unlike downloadNFe, xServ gets no default value here.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("consSitNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class consSitNFe
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        public string tpAmb { get; set; }

        public string xServ { get; set; }

        [XmlElement("chNFe")]
        public string chNFe { get; set; }

        #endregion Atributos
    }
}
