/*
 * Content of a CTe OS. Like infCte, it has Id and versao attributes and ide, compl, emit, vPrest
 * and imp elements, plus the optional infCTeNorm, infCteComp, infCteAnu and autXML blocks. In
 * place of the rem, exped, receb and dest parties, it has a single toma element. tomadorBase keeps
 * a toma code and turns it into a read-only label that XmlSerializer does not write.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class infCteOS
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Id;
        [System.Xml.Serialization.XmlAttribute]
        public string versao;

        public infCteOS() { }

        [System.Xml.Serialization.XmlElement]
        public ide ide { get; set; }

        [System.Xml.Serialization.XmlElement]
        public compl compl { get; set; }

        [System.Xml.Serialization.XmlElement]
        public emit emit { get; set; }

        /// <summary>
        /// The property is named toma but holds a tomador, so the element is written as toma with
        /// that type's content.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public tomador toma { get; set; }

        [System.Xml.Serialization.XmlElement]
        public vPrest vPrest { get; set; }

        [System.Xml.Serialization.XmlElement]
        public imp imp { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infCTeNorm infCTeNorm { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infCteComp infCteComp { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infCteAnu infCteAnu { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<autXML> autXML { get; set; }
    }

    [System.Serializable]
    public class tomadorBase
    {
        public tomadorBase()
        {

        }

        /// <summary>
        /// Because a parameterless constructor also exists, new tomadorBase() binds to that one, so
        /// this one runs only when an argument is passed.
        /// </summary>
        public tomadorBase(string _tipo = null)
        {
            toma = _tipo;
        }

        public string toma { get; set; }
        public string tomaNome
        {
            get
            {
                // Parses only the first character of toma. "1" gives "Expedidor" and "4" gives
                // "Outros", while "0" or any other digit gives "Remetente". toma must be non-empty
                // and start with a digit, or Substring or int.Parse throws.
                switch (int.Parse(toma.Substring(0, 1)))
                {
                    case 1: return "Expedidor";
                    case 2: return "Recebedor";
                    case 3: return "Destinatário";
                    case 4: return "Outros";
                    default: return "Remetente";
                }
            }
        }
    }

}
