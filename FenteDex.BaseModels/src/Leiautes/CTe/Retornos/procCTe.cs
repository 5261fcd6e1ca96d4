/*
 * Root classes for processed CTe files, each pairing a sent document with its reply. procCTe and
 * procCTeOS join a CTe with its protCTe element, and procEventoCTe joins an eventoCTe with
 * retEventoCTe. procInutCTe joins an inutCTe with retInutCTe. All four use roots in the
 * portalfiscal CTe namespace and write versao as an attribute; the event and inut roots also carry
 * ipTransmissor as an attribute.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe.Retornos
{
    [System.Serializable, XmlRootAttribute("procCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class procCTe
    {

        [System.Xml.Serialization.XmlAttribute]
        public string versao { get; set; }

        [System.Xml.Serialization.XmlElement]
        public CTeRoot CTe { get; set; }

        /// <summary>
        /// Named protCte, but the element is written as protCTe, as the layout names it.
        /// </summary>
        [System.Xml.Serialization.XmlElement("protCTe")]
        public protCTe protCte { get; set; }
    }

    /// <summary>
    /// Shares the root name procCTe with the class above and differs only in the type of CTe. Which
    /// class reads a given file depends on the type the XmlSerializer was created for: this one
    /// fills the child as CTeOSRoot.
    /// </summary>
    [System.Serializable, XmlRootAttribute("procCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class procCTeOS
    {

        [System.Xml.Serialization.XmlAttribute]
        public string versao { get; set; }

        [System.Xml.Serialization.XmlElement]
        public CTeOSRoot CTe { get; set; }

        [System.Xml.Serialization.XmlElement("protCTe")]
        public protCTe protCte { get; set; }
    }

    [System.Serializable, XmlRootAttribute("procEventoCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class procEventoCTe
    {
        /// <summary>
        /// The attribute name is set explicitly, so it is written as "versao", as in the other
        /// classes, not as the property name.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("versao")]
        public string Versão { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string ipTransmissor { get; set; }

        /// <summary>
        /// The type comes from the Eventos namespace and is written as an eventoCTe element under
        /// the root.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public FenteDex.BaseModels.Leiautes.CTe.Eventos.eventoCTe eventoCTe { get; set; }

        [System.Xml.Serialization.XmlElement]
        public retEventoCTe retEventoCTe { get; set; }
    }

    [System.Serializable, XmlRootAttribute("procInutCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class procInutCTe
    {

        [System.Xml.Serialization.XmlAttribute]
        public string versao { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string ipTransmissor { get; set; }

        /// <summary>
        /// The type comes from the Envios namespace, so the request and its retInutCTe reply sit
        /// side by side under one root.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public FenteDex.BaseModels.Leiautes.CTe.Envios.inutCTe inutCTe { get; set; }

        [System.Xml.Serialization.XmlElement]
        public retInutCTe retInutCTe { get; set; }
    }
}
