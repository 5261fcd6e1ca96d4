namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Authorisation protocol of an NF-e, inside protNFe.
    /// </summary>
    [Serializable]
    public class infProt
    {
        /// <summary>
        /// Id is an attribute of infProt.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        public string tpAmb { get; set; }
        public string verAplic { get; set; }
        public string chNFe { get; set; }
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
        /// <summary>
        /// digVal is kept as the text received, with no decoding.
        /// </summary>
        public string digVal { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
    }
}
