/*
 * Content of a CTe as read and written by XmlSerializer. Id and versao are attributes, and the
 * parties, value, tax and content blocks are child elements. infCTeNorm, infCteComp and infCteAnu
 * are separate optional blocks. infCteComp carries only a key, and infCteAnu carries a key and
 * dEmi.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class infCte
    {
        /// <summary>
        /// Id and versao are public fields rather than properties; XmlSerializer handles both and
        /// writes them as attributes of infCte.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Id;
        [System.Xml.Serialization.XmlAttribute]
        public string versao;

        public infCte() { }
        [System.Xml.Serialization.XmlElement]
        public ide ide { get; set; }
        [System.Xml.Serialization.XmlElement]
        public compl compl { get; set; }
        [System.Xml.Serialization.XmlElement]
        public emit emit { get; set; }

        [System.Xml.Serialization.XmlElement]
        public rem rem { get; set; }

        [System.Xml.Serialization.XmlElement]
        public exped exped { get; set; }

        [System.Xml.Serialization.XmlElement]
        public receb receb { get; set; }

        [System.Xml.Serialization.XmlElement]
        public dest dest { get; set; }

        [System.Xml.Serialization.XmlElement]
        public vPrest vPrest { get; set; }

        [System.Xml.Serialization.XmlElement]
        public imp imp { get; set; }

        /// <summary>
        /// Only non-null blocks are written, so whichever of these three is set decides what
        /// appears in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public infCTeNorm infCTeNorm { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infCteComp infCteComp { get; set; }
        [System.Xml.Serialization.XmlElement]
        public infCteAnu infCteAnu { get; set; }


        /// <summary>
        /// Each autXML item becomes its own element, and a null list writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<autXML> autXML { get; set; }
    }

    [System.Serializable]
    public class infCteAnu
    {
        public string chCte { get; set; }
        public string dEmi { get; set; }
    }

    [System.Serializable]
    public class infCteComp
    {
        public string chCTe { get; set; }
    }
}
