/*
 * Documents carried by the CTe, held in three lists: infNF, infNFe and infOutros. Each item is
 * written as its own element, and a null list is left out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class infDoc
    {
        [System.Xml.Serialization.XmlElement]
        public List<infNF> infNF { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<infNFe> infNFe { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<infOutros> infOutros { get; set; }
    }

}
