namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    /// <summary>
    /// Taxes of one item, in layout order. PISST and COFINSST reuse the PIS/COFINS group type
    /// (they carry no CST, which then stays null and is not written).
    /// </summary>
    [Serializable]
    public class imposto
    {
        public string vTotTrib { get; set; }
        public ICMS ICMS { get; set; }
        public IPI IPI { get; set; }
        public PIS PIS { get; set; }
        public PIS_Base PISST { get; set; }
        public COFINS COFINS { get; set; }
        public COFINS_Base COFINSST { get; set; }
        public ICMSUFDest ICMSUFDest { get; set; }
        public IS IS { get; set; }
        public IBSCBS IBSCBS { get; set; }
    }

    [Serializable]
    public class PIS_Base
    {
        public string CST { get; set; }
        public string vBC { get; set; }
        public string pPIS { get; set; }
        public string qBCProd { get; set; }
        public string vAliqProd { get; set; }
        public string vPIS { get; set; }
    }

    [Serializable]
    public class COFINS_Base
    {
        public string CST { get; set; }
        public string vBC { get; set; }
        public string pCOFINS { get; set; }
        public string qBCProd { get; set; }
        public string vAliqProd { get; set; }
        public string vCOFINS { get; set; }
    }

    [Serializable]
    public class IPI
    {
        public string cEnq { get; set; }
        public IPITrib IPITrib { get; set; }
    }

    [Serializable]
    public class IPITrib
    {
        public string CST { get; set; }
        public string vBC { get; set; }
        public string pIPI { get; set; }
        public string vIPI { get; set; }
    }

    /// <summary>
    /// ICMS shared with the destination state (DIFAL) for sales to final consumers in another state.
    /// </summary>
    [Serializable]
    public class ICMSUFDest
    {
        public string vBCUFDest { get; set; }
        public string vBCFCPUFDest { get; set; }
        public string pFCPUFDest { get; set; }
        public string pICMSUFDest { get; set; }
        public string pICMSInter { get; set; }
        public string pICMSInterPart { get; set; }
        public string vFCPUFDest { get; set; }
        public string vICMSUFDest { get; set; }
        public string vICMSUFRemet { get; set; }
    }
}
