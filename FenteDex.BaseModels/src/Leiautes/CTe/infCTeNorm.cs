/*
 * Body of a normal CTe. infCTeNorm gathers infCarga, infDoc, docAnt, infModal, veicNovos and cobr,
 * plus the optional infCteSub, infGlobalizado and infServVinc blocks. infCteSub names a CTe key
 * and refCteAnu, and through tomaICMS it refers to a related document by refNFe, refNF or refCte.
 * infCteOS also uses this class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{

    [System.Serializable]
    public class infCTeNorm
    {

        [System.Xml.Serialization.XmlElement]
        public infCarga infCarga { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infDoc infDoc { get; set; }

        [System.Xml.Serialization.XmlElement]
        public docAnt docAnt { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infModal infModal { get; set; }

        /// <summary>
        /// Each vehicle becomes its own veicNovos element, and a null list writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<veicNovos> veicNovos { get; set; }

        [System.Xml.Serialization.XmlElement]
        public cobr cobr { get; set; }

        /// <summary>
        /// Properties left null are left out when written, so one class serves documents with or
        /// without the substitution, globalized or linked-service blocks.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public infCteSub infCteSub { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infGlobalizado infGlobalizado { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infServVinc infServVinc { get; set; }


    }
    [System.Serializable]
    public class infCteSub
    {
        public string chCte { get; set; }
        public string refCteAnu { get; set; }
        [System.Xml.Serialization.XmlElement]
        public tomaICMS tomaICMS { get; set; }
        public string indAlteraToma { get; set; }
    }

    [System.Serializable]
    public class tomaICMS
    {
        public string refNFe { get; set; }
        [System.Xml.Serialization.XmlElement]
        public refNF refNF { get; set; }
        public string refCte { get; set; }

    }

    [System.Serializable]
    public class infGlobalizado
    {
        public string xObs { get; set; }
    }
}
