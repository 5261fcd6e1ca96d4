namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// IBS/CBS single-phase (monofásica) group of an item.
    /// </summary>
    [Serializable]
    public class grupoIBSCBSMono
    {
        /// <summary>
        /// Property names differ from the XML names; the strings in XmlElement are what is read and
        /// written, so rename properties freely but not those strings.
        /// </summary>
        [XmlElement("gMonoPadrao")]
        public gMonoPadrao MonoPadrao { get; set; }

        /// <summary>
        /// Total IBS of the item in single-phase taxation, written as vTotIBSMonoItem.
        /// </summary>
        [XmlElement("vTotIBSMonoItem")]
        public string TotalIBS { get; set; }

        [XmlElement("vTotCBSMonoItem")]
        public string TotalCBS { get; set; }
    }

    [Serializable]
    public class gMonoPadrao
    {
        /// <summary>
        /// Quantity base for the ad rem rates below.
        /// </summary>
        [XmlElement("qBCMono")]
        public string BaseCalculo { get; set; }

        [XmlElement("adRemIBS")]
        public string AliquotaAdRemIBS { get; set; }

        [XmlElement("adRemCBS")]
        public string AliquotaAdRemCBS { get; set; }

        [XmlElement("vIBSMono")]
        public string ValorMonoIBS { get; set; }

        [XmlElement("vCBSMono")]
        public string ValorMonoCBS { get; set; }
    }

    [Serializable]
    public class grupoTransfCredito
    {
        /// <summary>
        /// ValorIBS and ValorCBS map to vIBS and vCBS of the credit-transfer group.
        /// </summary>
        [XmlElement("vIBS")]
        public string ValorIBS { get; set; }

        [XmlElement("vCBS")]
        public string ValorCBS { get; set; }
    }

    [Serializable]
    public class grupoIBSUf
    {
        /// <summary>
        /// Aliquota and Valor recur in grupoIBSMun and CBS, each time mapped to a different element
        /// name.
        /// </summary>
        [XmlElement("pIBSUF")]
        public string Aliquota { get; set; }

        [XmlElement("vIBSUF")]
        public string Valor { get; set; }
    }

    [Serializable]
    public class grupoIBSMun
    {
        [XmlElement("pIBSMun")]
        public string Aliquota { get; set; }

        [XmlElement("vIBSMun")]
        public string Valor { get; set; }
    }

    [Serializable]
    public class CBS
    {
        [XmlElement("pCBS")]
        public string Aliquota { get; set; }

        [XmlElement("vCBS")]
        public string Valor { get; set; }
    }

    /// <summary>
    /// Presumed credit of IBS or CBS; the element name comes from the grupoIBSCBS property.
    /// </summary>
    [Serializable]
    public class CreditoPresumido
    {
        /// <summary>
        /// Both amounts are strings, written only when set.
        /// </summary>
        [XmlElement("vCredPres")]
        public string Valor { get; set; }

        [XmlElement("vCredPresCondSus")]
        public string ValorCondSus { get; set; }
    }

    /// <summary>
    /// Has no members, so reading it keeps nothing of the element's content.
    /// </summary>
    [Serializable]
    public class TributacaoRegular
    {
    }

    [Serializable]
    public class TribCompraGov
    {
    }
}
