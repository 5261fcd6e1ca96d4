namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Reply to an authorisation request: the receipt (infRec) for an asynchronous batch, or the
    /// protocol (protNFe) for a synchronous one. XmlEnviado and XmlRetorno are kept in code only.
    /// </summary>
    [Serializable]
    [XmlRoot("retEnviNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retEnviNFe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public string tpAmb { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public infRec infRec { get; set; }
        public protNFe protNFe { get; set; }

        [XmlIgnore]
        public string XmlEnviado { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }

    [Serializable]
    public class infRec
    {
        public string nRec { get; set; }
    }
}
