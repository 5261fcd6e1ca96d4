/*
 * Maps the infRec root in the portalfiscal CTe namespace, keeping nRec, dhRecbto and tMed as
 * strings.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe.Retornos
{
    [System.Serializable, XmlRoot("infRec", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class infRec
    {
        public string nRec { get; set; }

        public string dhRecbto { get; set; }

        public string tMed { get; set; }
    }
}
