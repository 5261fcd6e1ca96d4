namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Event being sent (inside evento): the author is CNPJ or CPF, the detail goes in detEvento.
    /// </summary>
    [Serializable]
    public class infEvento
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string cOrgao { get; set; }
        public string tpAmb { get; set; }
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string chNFe { get; set; }
        public string dhEvento { get; set; }
        public string tpEvento { get; set; }
        public string nSeqEvento { get; set; }
        public string verEvento { get; set; }
        public detEvento detEvento { get; set; }
    }

    /// <summary>
    /// One payment of a payment-information event (detPag inside detEvento).
    /// </summary>
    [Serializable]
    public class detPagEvento
    {
        public string indPag { get; set; }
        public string tPag { get; set; }
        public string xPag { get; set; }
        public string vPag { get; set; }
        public string dPag { get; set; }
        public string CNPJPag { get; set; }
        public string UFPag { get; set; }
        public string tBand { get; set; }
        public string cAut { get; set; }
        public string CNPJReceb { get; set; }
        public string UFReceb { get; set; }
    }
}
