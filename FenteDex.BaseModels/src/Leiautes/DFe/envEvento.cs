/*
 * Root envEvento request that wraps one evento, which carries the versao attribute, the infEvento
 * block and the Signature.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "envEvento", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class envEvento
    {
        #region Atributos
        [XmlAttribute("versao")]
        public string Versao { get; set; }
        public string idLote { get; set; }

        [XmlElement("evento", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public evento evento { get; set; }

        #endregion Atributos
    }

    [Serializable]
    public class evento
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        [XmlElement]
        public infEvento infEvento { get; set; }

        /// <summary>
        /// Signature is a plain string, so XmlSerializer writes it as element text, and any markup
        /// inside it is escaped rather than nested as XML.
        /// </summary>
        public string Signature { get; set; }

        #endregion Atributos

    }
}
