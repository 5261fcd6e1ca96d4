namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Reply to a status query by access key: the authorisation protocol, and the cancellation
    /// (retCancNFe) or the last event (procEventoNFe) when there is one.
    /// </summary>
    [Serializable]
    [XmlRoot("retConsSitNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class retConsSitNFe
    {
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public protNFe protNFe { get; set; }
        public retCancNFe retCancNFe { get; set; }
        public procEventoNFe procEventoNFe { get; set; }

        [XmlIgnore]
        public string XmlRetorno { get; set; }
    }
}
