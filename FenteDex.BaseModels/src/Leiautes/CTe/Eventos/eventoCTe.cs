using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe.Eventos
{
    /// <summary>
    /// CT-e event request. detEvento is set on the event itself by the callers, but the layout
    /// puts it inside infEvento, so it is kept there and the property here only passes it through.
    /// </summary>
    [System.Serializable]
    [XmlRoot("eventoCTe", Namespace = "http://www.portalfiscal.inf.br/cte")]
    public class eventoCTe
    {
        [XmlAttribute]
        public string versao { get; set; }

        public cteInfEvento infEvento { get; set; }

        [XmlIgnore]
        public cteDetEvento detEvento
        {
            get { return infEvento?.detEvento; }
            set { infEvento.detEvento = value; }
        }
    }

    [System.Serializable]
    public class cteInfEvento
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string cOrgao { get; set; }
        public string tpAmb { get; set; }
        public string CNPJ { get; set; }
        public string chCTe { get; set; }
        public string dhEvento { get; set; }
        public string tpEvento { get; set; }
        public string nSeqEvento { get; set; }
        public cteDetEvento detEvento { get; set; }
    }

    /// <summary>
    /// Event detail: exactly one of the ev* groups is set.
    /// </summary>
    [System.Serializable]
    public class cteDetEvento
    {
        [XmlAttribute]
        public string versaoEvento { get; set; }

        public evCancCTe evCancCTe { get; set; }
        public evCCeCTe evCCeCTe { get; set; }
        public evGTV evGTV { get; set; }
        public evCECTe evCECTe { get; set; }
        public evCancCECTe evCancCECTe { get; set; }
        public evPrestDesacordo evPrestDesacordo { get; set; }
    }

    [System.Serializable]
    public class evCancCTe
    {
        public string descEvento { get; set; }
        public string nProt { get; set; }
        public string xJust { get; set; }
    }

    [System.Serializable]
    public class evCCeCTe
    {
        public string descEvento { get; set; }
        public string xCondUso { get; set; }
    }

    [System.Serializable]
    public class evGTV
    {
        public string descEvento { get; set; }

        [XmlElement("infGTV")]
        public List<infGTV> infGTV { get; set; }
    }

    [System.Serializable]
    public class infGTV
    {
    }

    /// <summary>
    /// Proof of delivery (comprovante de entrega).
    /// </summary>
    [System.Serializable]
    public class evCECTe
    {
        public string descEvento { get; set; }
        public string nProt { get; set; }
        public string dhEntrega { get; set; }
    }

    [System.Serializable]
    public class evCancCECTe
    {
        public string descEvento { get; set; }
        public string nProt { get; set; }
    }

    /// <summary>
    /// Taker's disagreement with the service (prestação em desacordo).
    /// </summary>
    [System.Serializable]
    public class evPrestDesacordo
    {
        public string descEvento { get; set; }
        public string indDesacordoOper { get; set; }
        public string xOBS { get; set; }
    }
}
