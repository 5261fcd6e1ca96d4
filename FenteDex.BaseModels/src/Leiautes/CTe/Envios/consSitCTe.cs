using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe.Envios
{
    [System.Serializable]
    [XmlRoot("consSitCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class consSitCTe
    {
        /// <summary>
        /// versao is an attribute of the root; the next three are child elements, written in
        /// declaration order.
        /// </summary>
        [XmlAttribute]
        public string versao { get; set; }

        public string tpAmb { get; set; }
        public string xServ { get; set; }
        public string chCTe { get; set; }
    }

    [System.Serializable]
    [XmlRoot("consStatServCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class consStatServCte
    {
    }

    [System.Serializable]
    [XmlRoot("inutCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class inutCTe
    {
    }
}
