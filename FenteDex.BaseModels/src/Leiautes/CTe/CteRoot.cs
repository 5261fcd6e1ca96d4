/*
 * Root element CTe in the CT-e namespace, built like CTeOSRoot with infCte created up front.
 * infCTeSupl is declared here, is used by both roots and holds only the QR code text.
 */
using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [Serializable]
    [XmlRoot("CTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public  class CTeRoot
    {
        public CTeRoot()
        {
            this.infCte = new infCte();
        }
        [XmlElement]
        public infCte infCte { get; set; }

        [XmlElement]
        public infCTeSupl infCTeSupl { get; set; }

        public string Signature { get; set; }

    }
    public class infCTeSupl
    {
        public string qrCodCTe { get; set; }
    }
}
