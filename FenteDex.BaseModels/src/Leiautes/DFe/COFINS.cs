/*
 * Holds up to four COFINS groups of one shared base type, and COFINSList gathers the non-null ones
 * in declaration order.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class COFINS
    {
        public COFINS_Base COFINSAliq { get; set; }
        public COFINS_Base COFINSQtde { get; set; }
        public COFINS_Base COFINSNT { get; set; }
        public COFINS_Base COFINSOutr { get; set; }

        /// <summary>
        /// Builds a fresh list on each call, so it is empty when no group is set; with only Qtde
        /// and Outr set, it holds Qtde and then Outr.
        /// </summary>
        public List<COFINS_Base> COFINSList()
        {
            List<COFINS_Base> listaCOFINS = new List<COFINS_Base>();

            if (COFINSAliq != null)
            {
                listaCOFINS.Add(COFINSAliq);
            }
            if (COFINSQtde != null)
            {
                listaCOFINS.Add(COFINSQtde);
            }
            if (COFINSNT != null)
            {
                listaCOFINS.Add(COFINSNT);
            }
            if (COFINSOutr != null)
            {
                listaCOFINS.Add(COFINSOutr);
            }

            return listaCOFINS;
        }
    }
}
