/*
 * Classes that map the transport-mode part of a CTe XML document for XmlSerializer. infModal
 * carries a versaoModal attribute and exactly one mode element. That element is read into, or
 * written from, one subclass of the empty BaseModalTransporte base: rodo, aereo, aquav, ferrov,
 * duto or multimodal. The remaining classes here are nested children of those modes or of
 * linked-service data. Leaf values are kept as strings, so no number or date is parsed or
 * formatted in these classes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// Has no members of its own; it only gives infModal one property type that can hold any of the
    /// mode classes.
    /// </summary>
    [System.Serializable]
    public abstract class BaseModalTransporte
    { }

    [System.Serializable]
    public class duto : BaseModalTransporte
    {
        public duto()
        {

        }
        public string vTar { get; set; }
        public string dIni { get; set; }
        public string dFim { get; set; }

    }

    [System.Serializable]
    public class ferrov : BaseModalTransporte
    {
        public ferrov()
        {

        }
        public string tpTraf { get; set; }
        [System.Xml.Serialization.XmlElement]
        public trafMut trafMut { get; set; }
        public string fluxo { get; set; }

    }

    [System.Serializable]
    public class infModal
    {
        [XmlAttribute]
        public string versaoModal { get; set; }

        /// <summary>
        /// XmlSerializer picks the element name from the runtime type when writing, so a rodo
        /// instance is written as a rodo element. When reading, the element name decides which
        /// class is created: an aquav element becomes an aquav object. A new mode class must be
        /// added here with its element name, or the serializer cannot write or read it.
        /// </summary>
        [XmlElement("rodo", typeof(rodo))]
        [XmlElement("aereo", typeof(aereo))]
        [XmlElement("aquav", typeof(aquav))]
        [XmlElement("ferrov", typeof(ferrov))]
        [XmlElement("duto", typeof(duto))]
        [XmlElement("multimodal", typeof(multimodal))]
        public BaseModalTransporte ModalTransporte { get; set; }

    }

    [System.Serializable]
    public class multimodal : BaseModalTransporte
    {
        public multimodal()
        {

        }
        public string COTM { get; set; }
        public string indNegociavel { get; set; }
        [System.Xml.Serialization.XmlElement]
        public seg seg { get; set; }
    }

    [System.Serializable]
    public class infSeg
    {
        public string xSeg { get; set; }
        public string CNPJ { get; set; }
    }

    [System.Serializable]
    public class seg
    {
        [System.Xml.Serialization.XmlElement]
        public infSeg infSeg { get; set; }
        public string nApol { get; set; }
        public string nAver { get; set; }
    }

    [System.Serializable]
    public class rodoOS
    {
        public rodoOS()
        {

        }
        public string TAF { get; set; }
        public string NroRegEstadual { get; set; }
        [System.Xml.Serialization.XmlElement]
        public veic veic { get; set; }
    }

    [System.Serializable]
    public class veic
    {
        public string placa { get; set; }
        public string RENAVAM { get; set; }
        [System.Xml.Serialization.XmlElement]
        public prop prop { get; set; }
        public string UF { get; set; }
    }

    [System.Serializable]
    public class rodo : BaseModalTransporte
    {

        public rodo()
        {

        }

        public string RNTRC { get; set; }

        /// <summary>
        /// Written only when occ is set, since XmlSerializer leaves out null elements.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public occ occ { get; set; }
    }

    [System.Serializable]
    public class infCTeMultimodal
    {
        public string chCTeMultimodal { get; set; }
    }
    [System.Serializable]
    public class infServVinc
    {
        /// <summary>
        /// Each key is written as its own infCTeMultimodal element, and a null list writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<infCTeMultimodal> infCTeMultimodal { get; set; }
    }

}
