/*
 * Billing and earlier-document parts of the CTe. cobr holds a fat element and a list of dup
 * instalments, and docAnt lists emiDocAnt entries. idDocAnt splits earlier documents into paper
 * entries (idDocAntPap) and electronic ones (idDocAntEle). idDocAntPap also turns its tpDoc code
 * into a read-only label that XmlSerializer does not write.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class cobr
    {
        [System.Xml.Serialization.XmlElement]
        public fat fat { get; set; }

        /// <summary>
        /// Each instalment becomes its own dup element with no wrapper, and a null list writes
        /// nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<dup> dup { get; set; }
    }

    [System.Serializable]
    public class dup
    {
        public string nDup { get; set; }
        public string dVenc { get; set; }
        public string vDup { get; set; }
    }


    [System.Serializable]
    public class docAnt
    {
        [System.Xml.Serialization.XmlElement]
        public List<emiDocAnt> emiDocAnt { get; set; }
    }

    [System.Serializable]
    public class idDocAnt
    {

        [System.Xml.Serialization.XmlElement]
        public List<idDocAntPap> idDocAntPap { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<idDocAntEle> idDocAntEle { get; set; }

    }

    [System.Serializable]
    public class idDocAntEle
    {
        public string chCTe { get; set; }
    }

    [System.Serializable]
    public class idDocAntPap
    {

        public string tpDoc { get; set; }

        public string tpDocNome
        {
            get
            {
                // Takes the first two characters of tpDoc, drops any hyphen and surrounding
                // spaces, then parses what is left. "07" or "7-" both give 7 and "ATRE", "13"
                // gives "BL(Bill of Lading)", and any other number, such as "99", gives "Outros".
                // tpDoc needs at least two characters and a numeric start, or Substring or
                // int.Parse throws.
                switch (int.Parse(tpDoc.Substring(0, 2).Replace("-", "").Trim()))
                {
                    case 7: return "ATRE";
                    case 8: return "DTA(Despacho de Transito Aduaneiro)";
                    case 9: return "Conhecimento Aéreo Internacional";
                    case 10: return "Conhecimento - Carta de Porte Internacional";
                    case 11: return "Conhecimento Avulso";
                    case 12: return "TIF(Transporte Internacional Ferroviário)";
                    case 13: return "BL(Bill of Lading)";
                    default: return "Outros";
                }
            }
        }

        public string serie { get; set; }

        public string subser { get; set; }

        public string nDoc { get; set; }

        public string dEmi { get; set; }
    }
}
