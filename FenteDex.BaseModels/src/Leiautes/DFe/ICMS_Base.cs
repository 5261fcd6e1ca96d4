namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using FenteDex.Library.Extensions;

    /// <summary>
    /// One class for every ICMS group (ICMS00 ... ICMSSN900); the element name comes from the
    /// property of ICMS that holds it, and fields a group doesn't use stay null and are not written.
    /// </summary>
    [Serializable]
    public class ICMS_Base
    {
        #region Atributos

        public string orig { get; set; }
        public string CST { get; set; }
        public string CSOSN { get; set; }
        public string modBC { get; set; }
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string pFCP { get; set; }
        public string vFCP { get; set; }
        public string modBCST { get; set; }
        public string pMVAST { get; set; }
        public string pRedBCST { get; set; }
        public string vBCST { get; set; }
        public string pICMSST { get; set; }
        public string vICMSST { get; set; }
        public string vICMSSTDeson { get; set; }
        public string motDesICMSST { get; set; }
        public string qBCMono { get; set; }
        public string vICMSMono { get; set; }
        public string qBCMonoReten { get; set; }
        public string vICMSMonoReten { get; set; }
        public string qBCMonoRet { get; set; }
        public string adRemICMSRet { get; set; }
        public string vICMSMonoRet { get; set; }
        public string vBCSTRet { get; set; }
        public string pST { get; set; }
        public string vICMSSTRet { get; set; }
        public string vBCSTDest { get; set; }
        public string vICMSSTDest { get; set; }
        public string vICMSDeson { get; set; }
        public string motDesICMS { get; set; }
        public string pCredSN { get; set; }
        public string vCredICMSSN { get; set; }

        #endregion Atributos

        #region Métodos

        /// <summary>
        /// Sets the FCP (poverty fund) rate and its value over the group's base; a rate of zero or
        /// a group with no base leaves both unset.
        /// </summary>
        public void SetFCPData(decimal taxafcp)
        {
            var basecalculo = vBC.ToDecimal();
            if (taxafcp <= 0 || basecalculo <= 0)
                return;

            pFCP = taxafcp.FormatValueDFe(2);
            vFCP = (basecalculo * taxafcp / 100).FormatValueDFe(2);
        }

        #endregion Métodos
    }
}
