namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class total
    {
        public ICMSTot ICMSTot { get; set; }
        public ISSQNtot ISSQNtot { get; set; }
        public retTrib retTrib { get; set; }
        public ISTot ISTot { get; set; }
        public IBSCBSTot IBSCBSTot { get; set; }
        /// <summary>
        /// vNFTot is written after IBSCBSTot, in declaration order.
        /// </summary>
        public string vNFTot { get; set; }
    }

    [Serializable]
    public class ICMSTot
    {
        /// <summary>
        /// Totals are stored as given; nothing in this class adds up item values.
        /// </summary>
        public string vBC { get; set; }
        public string vICMS { get; set; }
        public string vICMSDeson { get; set; }
        public string vFCPUFDest { get; set; }
        public string vICMSUFDest { get; set; }
        public string vICMSUFRemet { get; set; }
        public string vFCP { get; set; }
        public string vBCST { get; set; }
        public string vST { get; set; }
        public string vFCPST { get; set; }
        public string vFCPSTRet { get; set; }
        /// <summary>
        /// Quantity and value pairs for single-phase ICMS; each is written only when set.
        /// </summary>
        public string qBCMono { get; set; }
        public string vICMSMono { get; set; }
        public string qBCMonoReten { get; set; }
        public string vICMSMonoReten { get; set; }
        public string qBCMonoRet { get; set; }
        public string vICMSMonoRet { get; set; }
        public string vProd { get; set; }
        public string vFrete { get; set; }
        public string vSeg { get; set; }
        public string vDesc { get; set; }
        public string vII { get; set; }
        public string vIPI { get; set; }
        public string vIPIDevol { get; set; }
        public string vPIS { get; set; }
        public string vCOFINS { get; set; }
        public string vOutro { get; set; }
        public string vNF { get; set; }
        public string vTotTrib { get; set; }
    }

    [Serializable]
    public class ISSQNtot
    {
        /// <summary>
        /// Service totals, written only when ISSQNtot is not null.
        /// </summary>
        public string vServ { get; set; }
        public string vBC { get; set; }
        public string vISS { get; set; }
    }

    [Serializable]
    public class retTrib
    {
        public string vBCIRRF { get; set; }
        public string vIRRF { get; set; }
    }
}
