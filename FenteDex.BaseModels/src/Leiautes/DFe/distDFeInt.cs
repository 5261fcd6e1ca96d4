/*
 * Root distDFeInt request that holds header fields plus three query groups: distNSU, consNSU and
 * consChNFe. Each group is written only when it is non-null, so which groups appear depends
 * entirely on what the caller sets, and the class itself allows any combination.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "distDFeInt", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class distDFeInt
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        [XmlElement("tpAmb")]
        public string tpAmb { get; set; }

        [XmlElement("cUFAutor")]
        public string cUFAutor { get; set; }

        public string CNPJ { get; set; }

        public string CPF { get; set; }
        #endregion Atributos

        [XmlElement("distNSU")]
        public distNSU distNSU { get; set; }

        [XmlElement("consNSU")]
        public consNSU consNSU { get; set; }

        [XmlElement("consChNFe")]
        public consChNFe consChNFe { get; set; }
    }

    /// <summary>
    /// Wraps the ultNSU string that is written inside the distNSU element.
    /// </summary>
    [Serializable]
    public class distNSU {
        public string ultNSU { get; set; }
    }
}
