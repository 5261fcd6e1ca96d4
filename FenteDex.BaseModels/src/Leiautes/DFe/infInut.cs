namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Number voiding data; the request fields come first, and the same class reads the reply
    /// (cStat, xMotivo, nProt), so a request never writes the reply fields.
    /// </summary>
    [Serializable]
    public class infInut
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string tpAmb { get; set; }
        public string xServ { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public string ano { get; set; }
        public string CNPJ { get; set; }
        public string mod { get; set; }
        public string serie { get; set; }
        public string nNFIni { get; set; }
        public string nNFFin { get; set; }
        public string xJust { get; set; }
        public string nProt { get; set; }
    }

    /// <summary>
    /// Cancellation data, read from retCancNFe (and the request cancNFe).
    /// </summary>
    [Serializable]
    public class infCanc
    {
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
    }

    /// <summary>
    /// Taxpayer registry query result, inside retConsCad.
    /// </summary>
    [Serializable]
    public class infCons
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }
    }
}
