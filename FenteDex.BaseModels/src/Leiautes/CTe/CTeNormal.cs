/*
 * Models for parts of a CT-e document that XmlSerializer reads and writes: delivery scheduling,
 * route flow, free-text observations and the ICMS tax group. Entrega keeps its date and time rules
 * behind two abstract bases, and the runtime type of each value decides which tag is written. ICMS
 * carries one property per tax situation. Properties left null are not written, so filling one of
 * them yields a single group.
 */
using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// Abstract base with no members, so Entrega.data can hold any of the three date variants under
    /// one property type.
    /// </summary>
    public abstract class comDataBase
    {
        protected comDataBase() { }
    }
    public class semData : comDataBase
    {
        public semData()
        {
            // Sets the period type to "0" so a new instance writes a filled tpPer without the
            // caller setting it. comData and noPeriodo have no default, so they write no tpPer
            // until it is set.
            tpPer = "0";
        }
        [XmlElement]
        public string tpPer { get; set; }
    }
    public class comData : comDataBase
    {
        [XmlElement]
        public string tpPer { get; set; }

        [XmlElement]
        public string dProg { get; set; }
    }
    public class noPeriodo : comDataBase
    {
        [XmlElement]
        public string tpPer { get; set; }

        [XmlElement]
        public string dIni { get; set; }

        [XmlElement]
        public string dFim { get; set; }
    }
    /// <summary>
    /// The XmlElement pairs below map tag names to types in both directions. Serializing a comHora
    /// in hora writes &lt;comHora&gt;, and reading &lt;noPeriodo&gt; creates a noPeriodo in data. A
    /// subclass not listed in these attributes cannot be serialized through these properties.
    /// </summary>
    [Serializable]
    public class Entrega
    {
        /// <summary>
        /// Polimorfismo para definir variavéis no xml ( Realização )
        /// </summary>
        [XmlElement("semData", typeof(semData))]
        [XmlElement("comData", typeof(comData))]
        [XmlElement("noPeriodo", typeof(noPeriodo))]
        public comDataBase data { get; set; }

        /// <summary>
        /// Polimorfismo para definir variavéis no xml ( Realização )
        /// </summary>
        [XmlElement("semHora", typeof(semHora))]
        [XmlElement("comHora", typeof(comHora))]
        [XmlElement("noInter", typeof(noInter))]
        public comHoraBase hora { get; set; }

    }

    public abstract class comHoraBase
    {
        protected comHoraBase() { }
    }

    public class semHora : comHoraBase
    {
        public semHora() 
        {
            tpHor = "0";
        }

        [XmlElement]
        public string tpHor { get; set; }
    }

    public class comHora : comHoraBase
    {
        [XmlElement]
        public string tpHor { get; set; }
        [XmlElement]
        public string hProg { get; set; }
    }
    public class noInter : comHoraBase
    {
        [XmlElement]
        public string tpHor { get; set; }

        [XmlElement]
        public string hIni { get; set; }

        [XmlElement]
        public string hFim { get; set; }
    }

    [Serializable]
    public class fluxo
    {
        public string xOrig { get;set; }

        [XmlElement]
        public pass pass { get; set; }

        public string xDest { get; set; }

        public string xRota { get; set; }
    }

    [Serializable]
    public class pass
    {
        public string xPass { get; set; }
    }

    [Serializable]
    public class observacao
    {
        [XmlAttribute]
        public string xCampo { get; set; }

        public string xTexto { get; set; }
    }

    [Serializable]
    public class ICMS
    {
        public ICMS()
        {

        }
        [XmlElement]
        public ICMS00 ICMS00 { get; set; }
        [XmlElement]
        public ICMS20 ICMS20 { get; set; }
        /// <summary>
        /// The element name comes from the property, so an ICMSIsento value is written as
        /// &lt;ICMS45&gt;.
        /// </summary>
        [XmlElement]
        public ICMSIsento ICMS45 { get; set; }
        [XmlElement]
        public ICMS60 ICMS60 { get; set; }
        [XmlElement]
        public ICMS90 ICMS90 { get; set; }
        [XmlElement]
        public ICMSOutraUF ICMSOutraUF { get; set; }
        [XmlElement]
        public ICMSSN ICMSSN { get; set; }
        [XmlElement]
        public ICMSUFFim ICMSUFFim { get; set; }
    }
    [Serializable]
    public class ICMS00
    {
        public string CST { get; set; } = "00";
        public ICMS00()
        {
           
        }

        /// <summary>
        /// Get-only, so XmlSerializer skips it; only CST and the three value strings reach the XML.
        /// </summary>
        public string Nome => "Tributada integralmente";
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
    }
}
