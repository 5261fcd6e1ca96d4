namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("retEnvEvento", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retEnvEvento
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public retEvento retEvento { get; set; }
    }

    /// <summary>
    /// Result of one event, in retEnvEvento and procEventoNFe.
    /// </summary>
    [Serializable]
    public class retEvento
    {
        [XmlAttribute]
        public string versao { get; set; }

        [XmlElement("infEvento")]
        public infEventoRetorno infEvento { get; set; }
    }

    /// <summary>
    /// The infEvento of a reply; it has its own type name so it doesn't clash with the infEvento
    /// being sent.
    /// </summary>
    [Serializable]
    public class infEventoRetorno
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cOrgao { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string chNFe { get; set; }
        public string tpEvento { get; set; }
        public string xEvento { get; set; }
        public string nSeqEvento { get; set; }
        public string dhRegEvento { get; set; }
        public string nProt { get; set; }
    }
}
