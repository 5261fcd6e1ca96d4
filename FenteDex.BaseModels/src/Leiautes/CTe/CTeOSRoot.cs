/*
 * Root element CTeOS in the CT-e namespace. The constructor creates infCte so callers can fill it
 * at once, while infCTeSupl stays null and is left out until set.
 */
using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [Serializable]
    [XmlRoot("CTeOS", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class CTeOSRoot
    {
        public CTeOSRoot()
        {
            infCte = new infCteOS();
        }

        [XmlElement]
        public infCteOS infCte { get; set; }

        [XmlElement]
        public infCTeSupl infCTeSupl { get; set; }

        public string Signature { get; set; }
    }
}
