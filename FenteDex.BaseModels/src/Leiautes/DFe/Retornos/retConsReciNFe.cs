namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Reply to a batch receipt query; one protNFe per document of the batch.
    /// </summary>
    [Serializable]
    [XmlRoot("retConsReciNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retConsReciNFe
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }

        [XmlElement("protNFe")]
        public List<protNFe> protNFe { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }
}
