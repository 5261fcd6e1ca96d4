using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// Paper invoice (model 1/1A/04) carried by the CT-e.
    /// </summary>
    [System.Serializable]
    public class infNF
    {
        public string serie { get; set; }
        public string nDoc { get; set; }
    }

    /// <summary>
    /// Other document carried by the CT-e (declaration, dutoviário, other).
    /// </summary>
    [System.Serializable]
    public class infOutros
    {
        public string tpDoc { get; set; }
        public string descOutros { get; set; }
        public string nDoc { get; set; }
        public string dEmi { get; set; }
        public string vDocFisc { get; set; }
        public string dPrev { get; set; }

        [XmlElement("infUnidCarga")]
        public List<infUnidCarga> infUnidCarga { get; set; }

        [XmlElement("infUnidTransp")]
        public List<infUnidTransp> infUnidTransp { get; set; }
    }

    /// <summary>
    /// Issuer of previous transport documents; each idDocAnt holds paper or electronic ones.
    /// </summary>
    [System.Serializable]
    public class emiDocAnt
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string UF { get; set; }
        public string xNome { get; set; }

        [XmlElement("idDocAnt")]
        public List<idDocAnt> idDocAnt { get; set; }
    }

    [System.Serializable]
    public class fat
    {
    }

    [System.Serializable]
    public class occ
    {
    }

    [System.Serializable]
    public class prop
    {
    }

    [System.Serializable]
    public class trafMut
    {
    }

    [System.Serializable]
    public class veicNovos
    {
    }

    [System.Serializable]
    public class refNF
    {
    }
}
