/*
 * Holds nineteen ICMS group properties of the shared ICMS_Base type. GetICMSData picks the first
 * one that is set, and ICMSList collects every one that is set. Both walk the properties in the
 * same order, which checks ICMSST last even though it is declared before the SN groups. GetICMSId
 * builds on GetICMSData and reads the chosen group's CSOSN and CST to return "SN", "ICMSST" or
 * "ICMS".
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class ICMS
    {
        #region Propriedades

        /// <summary>
        /// No property carries an XmlElement attribute, so each set group is written as an element
        /// named after its property.
        /// </summary>
        public ICMS_Base ICMS00 { get; set; }
        public ICMS_Base ICMS02 { get; set; }
        public ICMS_Base ICMS10 { get; set; }
        public ICMS_Base ICMS20 { get; set; }
        public ICMS_Base ICMS30 { get; set; }
        public ICMS_Base ICMS40 { get; set; }
        public ICMS_Base ICMS51 { get; set; }
        public ICMS_Base ICMS60 { get; set; }
        public ICMS_Base ICMS61 { get; set; }
        public ICMS_Base ICMS70 { get; set; }
        public ICMS_Base ICMS90 { get; set; }
        public ICMS_Base ICMSPart { get; set; }
        public ICMS_Base ICMSST { get; set; }
        public ICMS_Base ICMSSN101 { get; set; }
        public ICMS_Base ICMSSN102 { get; set; }
        public ICMS_Base ICMSSN201 { get; set; }
        public ICMS_Base ICMSSN202 { get; set; }
        public ICMS_Base ICMSSN500 { get; set; }
        public ICMS_Base ICMSSN900 { get; set; }
        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Returns the first non-null group in the order 00, 02, 10 through 90, Part, the SN groups
        /// and then ST, or null when none is set. If ICMS20 and ICMSSN102 are both set, ICMS20 is
        /// returned and the other is ignored. Reordering these checks changes which group callers
        /// and GetICMSId see.
        /// </summary>
        public ICMS_Base GetICMSData()
        {
            if (ICMS00 != null)
                return ICMS00;
            if (ICMS02 != null)
                return ICMS02;
            if (ICMS10 != null)
                return ICMS10;
            if (ICMS20 != null)
                return ICMS20;
            if (ICMS30 != null)
                return ICMS30;
            if (ICMS40 != null)
                return ICMS40;
            if (ICMS51 != null)
                return ICMS51;
            if (ICMS60 != null)
                return ICMS60;
            if (ICMS61 != null)
                return ICMS61;
            if (ICMS70 != null)
                return ICMS70;
            if (ICMS90 != null)
                return ICMS90;
            if (ICMSPart != null)
                return ICMSPart;
            if (ICMSSN101 != null)
                return ICMSSN101;
            if (ICMSSN102 != null)
                return ICMSSN102;
            if (ICMSSN201 != null)
                return ICMSSN201;
            if (ICMSSN202 != null)
                return ICMSSN202;
            if (ICMSSN500 != null)
                return ICMSSN500;
            if (ICMSSN900 != null)
                return ICMSSN900;
            // ICMSST is tested after every SN group, so it is returned only when all earlier
            // groups are null.
            if (ICMSST != null)
                return ICMSST;

            return null;
        }

        /// <summary>
        /// Returns a new list of every non-null group in the same order that GetICMSData checks.
        /// Its first element, when there is one, is the group GetICMSData returns, and the list is
        /// empty when no group is set.
        /// </summary>
        public List<ICMS_Base> ICMSList()
        {
            List<ICMS_Base> listaICMS = new List<ICMS_Base>();

            if (ICMS00 != null)
            {
                listaICMS.Add(ICMS00);
            }
            if (ICMS02 != null)
            {
                listaICMS.Add(ICMS02);
            }
            if (ICMS10 != null)
            {
                listaICMS.Add(ICMS10);
            }
            if (ICMS20 != null)
            {
                listaICMS.Add(ICMS20);
            }
            if (ICMS30 != null)
            {
                listaICMS.Add(ICMS30);
            }
            if (ICMS40 != null)
            {
                listaICMS.Add(ICMS40);
            }
            if (ICMS51 != null)
            {
                listaICMS.Add(ICMS51);
            }
            if (ICMS60 != null)
            {
                listaICMS.Add(ICMS60);
            }
            if (ICMS61 != null)
            {
                listaICMS.Add(ICMS61);
            }
            if (ICMS70 != null)
            {
                listaICMS.Add(ICMS70);
            }
            if (ICMS90 != null)
            {
                listaICMS.Add(ICMS90);
            }
            if (ICMSPart != null)
            {
                listaICMS.Add(ICMSPart);
            }
            if (ICMSSN101 != null)
            {
                listaICMS.Add(ICMSSN101);
            }
            if (ICMSSN102 != null)
            {
                listaICMS.Add(ICMSSN102);
            }
            if (ICMSSN201 != null)
            {
                listaICMS.Add(ICMSSN201);
            }
            if (ICMSSN202 != null)
            {
                listaICMS.Add(ICMSSN202);
            }
            if (ICMSSN500 != null)
            {
                listaICMS.Add(ICMSSN500);
            }
            if (ICMSSN900 != null)
            {
                listaICMS.Add(ICMSSN900);
            }
            if (ICMSST != null)
            {
                listaICMS.Add(ICMSST);
            }

            return listaICMS;
        }

        /// <summary>
        /// A non-empty CSOSN on the selected group gives "SN" before CST is looked at; otherwise
        /// the CST decides. For example, a group with CSOSN "102" and CST "61" returns "SN", while
        /// one with an empty CSOSN and CST "61" returns "ICMSST".
        /// </summary>
        public string GetICMSId()
        {
            // An ICMS with every group null has no CSOSN or CST, so it falls through to the
            // default id.
            if (!string.IsNullOrEmpty(this.GetICMSData()?.CSOSN))
            {
                return "SN";
            }

            // GetICMSData runs a second time here. It only reads properties, so both calls select
            // the same group unless the object changes between them.
            string cst = this.GetICMSData()?.CST;

            // String matching in the switch is exact and ordinal, so a null CST, "2" or " 02"
            // falls to the default case and returns "ICMS".
            switch (cst)
            {
                case "02":
                case "15":
                case "53":
                case "61":
                    return "ICMSST";

                default:
                    return "ICMS";
            }
        }

        #endregion Métodos
    }
}
