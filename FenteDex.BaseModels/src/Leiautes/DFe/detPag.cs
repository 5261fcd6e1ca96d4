namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class detPag
    {
        public string indPag { get; set; }
        public string tPag { get; set; }
        public string xPag { get; set; }
        public string vPag { get; set; }
        public card card { get; set; }
    }

    /// <summary>
    /// Card data of a payment (integration type, acquirer CNPJ, brand and authorisation code).
    /// </summary>
    [Serializable]
    public class card
    {
        public string tpIntegra { get; set; }
        public string CNPJ { get; set; }
        public string tBand { get; set; }
        public string cAut { get; set; }
    }
}
