namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Reply of the DF-e distribution service: each docZip holds a gzipped, base64 document whose
    /// schema name says what it is (resNFe, procNFe, resEvento ...).
    /// </summary>
    [Serializable]
    [XmlRoot("retDistDFeInt", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retDistDFeInt
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string ultNSU { get; set; }
        public string maxNSU { get; set; }
        public loteDistDFeInt loteDistDFeInt { get; set; }
    }

    [Serializable]
    public class loteDistDFeInt
    {
        [XmlElement("docZip")]
        public List<docZip> docZip { get; set; }
    }

    [Serializable]
    public class docZip
    {
        [XmlAttribute]
        public string schema { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Summary of an NF-e issued to the company, as delivered by the distribution service.
    /// </summary>
    [Serializable]
    [XmlRoot("resNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class resNFe
    {
        public string chNFe { get; set; }
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string xNome { get; set; }
        public string IE { get; set; }
        public string dhEmi { get; set; }
        public string tpNF { get; set; }
        public string vNF { get; set; }
    }

    [Serializable]
    [XmlRoot("retConsStatServ", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retConsStatServ
    {
    }
}
