/*
 * One infNFe reference inside infDoc. It holds chave, PIN and dPrev as strings, plus lists of
 * infUnidCarga and infUnidTransp. An entry can therefore list cargo units directly or through
 * transport units.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class infNFe
    {
        public string chave { get; set; }

        public string PIN { get; set; }

        public string dPrev { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<infUnidCarga> infUnidCarga { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<infUnidTransp> infUnidTransp { get; set; }
    }
}
