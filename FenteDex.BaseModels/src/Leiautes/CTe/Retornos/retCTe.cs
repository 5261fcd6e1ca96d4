using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe.Retornos
{
    /// <summary>
    /// CT-e with its protocol and events, as assembled by the DF-e helper (cteProc); the document
    /// is in CTe or, for a CT-e OS, in CTeOS.
    /// </summary>
    [System.Serializable]
    [XmlRoot("cteProc", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class cteProc
    {
        /// <summary>
        /// versao is an attribute; everything else is a child element.
        /// </summary>
        [XmlAttribute]
        public string versao { get; set; }

        /// <summary>
        /// Only one of CTe and CTeOS is expected to be set; the null one is not written.
        /// </summary>
        public CTeRoot CTe { get; set; }

        public CTeOSRoot CTeOS { get; set; }

        /// <summary>
        /// One protCTe element per item, no wrapper; a null or empty list writes nothing.
        /// </summary>
        [XmlElement("protCTe")]
        public List<protCTe> protCTe { get; set; }

        /// <summary>
        /// Each event is its own procEventoCTe element, directly under cteProc.
        /// </summary>
        [XmlElement("procEventoCTe")]
        public List<procEventoCTe> procEventoCTe { get; set; }
    }

    /// <summary>
    /// XmlRoot applies only when protCTe is serialized on its own; nested, the holder's property
    /// names the element.
    /// </summary>
    [System.Serializable]
    [XmlRoot("protCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class protCTe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public infProt infProt { get; set; }
    }

    /// <summary>
    /// Authorisation protocol of a CT-e.
    /// </summary>
    [System.Serializable]
    public class infProt
    {
        /// <summary>
        /// Id is an attribute of infProt.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        public string tpAmb { get; set; }
        public string verAplic { get; set; }
        public string chCTe { get; set; }
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
        public string digVal { get; set; }
        /// <summary>
        /// cStat is kept as text, so compare it as a string, not a number.
        /// </summary>
        public string cStat { get; set; }
        public string xMotivo { get; set; }
    }

    /// <summary>
    /// Reply to a (synchronous) CT-e authorisation. XmlEnviado and XmlRetorno are kept in code
    /// only.
    /// </summary>
    [System.Serializable]
    [XmlRoot("retCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retCTe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public protCTe protCTe { get; set; }

        /// <summary>
        /// XmlIgnore: neither is written nor filled when reading; callers set them.
        /// </summary>
        [XmlIgnore]
        public string XmlEnviado { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }

    /// <summary>
    /// No versao property; a versao attribute in the reply is ignored when reading.
    /// </summary>
    [System.Serializable]
    [XmlRoot("retConsSitCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retConsSitCTe
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public protCTe protCTe { get; set; }
        public retCancCTe retCancCTe { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }

    [System.Serializable]
    public class retCancCTe
    {
        /// <summary>
        /// The element is infCanc, after the property, though the type is infCancCTe.
        /// </summary>
        public infCancCTe infCanc { get; set; }
    }

    [System.Serializable]
    public class infCancCTe
    {
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
    }

    [System.Serializable]
    [XmlRoot("retEventoCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retEventoCTe
    {
        [XmlAttribute]
        public string versao { get; set; }

        /// <summary>
        /// Named infEvento like the request's group, but typed infEventoRetCTe with the reply's
        /// fields.
        /// </summary>
        public infEventoRetCTe infEvento { get; set; }
    }

    /// <summary>
    /// Result of a CT-e event.
    /// </summary>
    [System.Serializable]
    public class infEventoRetCTe
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cOrgao { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string chCTe { get; set; }
        public string tpEvento { get; set; }
        public string xEvento { get; set; }
        public string nSeqEvento { get; set; }
        public string dhRegEvento { get; set; }
        /// <summary>
        /// nProt is the protocol of the registered event, kept as text.
        /// </summary>
        public string nProt { get; set; }
    }

    [System.Serializable]
    [XmlRoot("retConsStatServCte", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class retConsStatServCte
    {
    }

    [System.Serializable]
    public class retInutCTe
    {
    }
}
